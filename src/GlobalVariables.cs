/*
 * Values the whole game shares.
 */
public class GlobalVariables {

    // This app's store id: the cross-promotion skips the apps whose link names it.
    public static string applicationID = "com.example.dollhouse";

}
