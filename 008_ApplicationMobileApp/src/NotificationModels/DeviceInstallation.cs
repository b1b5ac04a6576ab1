/*
 * Device registration data: installation id, platform, push channel and a tag list that starts
 * empty.
 */
using System.Collections.Generic;

namespace Application.MobileApp.NotificationModels
{
    public class DeviceInstallation
    {
        public string InstallationId { get; set; }

        public string Platform { get; set; }

        public string PushChannel { get; set; }

        public List<string> Tags { set; get; } = new List<string>();

    }
}
