/*
 * Request data for a demo application: the application id and version, user credentials, device
 * identity, a token and the roles.
 */
namespace MobileApp.Common.ApiContainer
{
    public class MobileAppDemoRequest
    {
        public int ApplicationId { get; set; }

        public double ApplicationVersion { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Stored as a plain string, and sent exactly as it is set.
        /// </summary>
        public string Password { get; set; }

        public int DeviceType { get; set; }

        public string DeviceId { get; set; }

        public string DeviceName { get; set; }

        public string Token { get; set; }

        public string Roles { get; set; }
    }
}
