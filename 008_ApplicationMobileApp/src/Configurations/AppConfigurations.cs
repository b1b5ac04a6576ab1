/*
 * Holds the Syncfusion license key as a compile-time string constant.
 */
namespace Application.MobileApp.Configurations
{
    public static class AppConfigurations
    {
        public const string SyncfusionLicense = "YOUR_SYNCFUSION_LICENSE_KEY";
    }
}
