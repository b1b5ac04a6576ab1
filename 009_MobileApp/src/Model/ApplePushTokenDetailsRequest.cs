/*
 * Bundles a request id, device library identifier and push token as plain strings.
 */
namespace MobileApp.Model
{
    public class ApplePushTokenDetailsRequest
    {
        public string RequestId { get; set; }

        public string DeviceLibraryIdentifier { get; set; }

        public string PushToken { get; set; }
    }
}
