/*
 * Holds one push token record. CreatedDate and IsDeleted are nullable, so a value that was not
 * sent stays null instead of a default.
 */
using System;

namespace MobileApp.Model
{
    public class ApplePushTokenResponse
    {
        public long Id { get; set; }
        public string RequestId { get; set; }
        public string PushToken { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool? IsDeleted { get; set; }
    }
}
