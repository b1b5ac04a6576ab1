/*
 * Sends a device PIN for a user along with the caller, language, active flag and parent user id.
 */
namespace MobileApp.Model
{
    public class UserDevicePinrequest
    {
        public string DevicePIN { get; set; }
        public string UserName { get; set; }
        public bool IsActive { get; set; }
        public string LoggedInUserName { get; set; }
        public string Language { get; set; }
        public int ParentUserId { get; set; }
    }
}
