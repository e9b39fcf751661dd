/*
 * Reports the bundled ad SDK's build string through a static read-only property.
 */
namespace AudienceNetwork {
  /// @hide
  public class SdkVersion {
    public static string Build {
      get { return "4.22.0"; }
    }
  }
}
