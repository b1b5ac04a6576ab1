// Stand-in for Syncfusion.Licensing (assembly Syncfusion.Licensing): the application registers its licence key here.
// The stand-in keeps, validates and grants nothing; the stand-in controls have no licence check of their own.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}
