/*
 * Stand-in for the store's billing: RemoveAds is 2 once the ad removal is bought. The store is not
 * here, so it answers unpaid (0).
 */
public class Shop {
    public static int RemoveAds = 0;
}
