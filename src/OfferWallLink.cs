/*
 * The link of one offer-wall item: DynamicScrollView clones the item, CrossPromotion fills appLink,
 * and GetApp opens it as an interstitial's link does.
 */
public class OfferWallLink:InterstitialLink
{
}
