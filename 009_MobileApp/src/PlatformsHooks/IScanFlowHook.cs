/*
 * Platform hook for scanning: initialise with a license key, then scan for a string result.
 */
using System.Threading.Tasks;

namespace MobileApp.PlatformsHooks
{
    public interface IScanFlowHook
    {
        Task Init(string licenseKey);
        Task<string> StartScanning();
    }
}
