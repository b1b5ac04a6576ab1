// Stand-in for Syncfusion.Licensing (assembly Syncfusion.Licensing): keeps the licence key the application
// registers. It validates nothing and grants nothing; the stand-in controls have no licence check of their own.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        private static string registeredKey;

        public static void RegisterLicense(string licenseKey)
        {
            registeredKey = licenseKey;
        }
    }
}
