/*
 * Input for device PIN login: the device UUID and PIN, user and role, a flag for generating a PIN,
 * and the parent user ID.
 */
namespace MobileApp.Model
{
    public class DevicePINLoginRequest
    {
        public string DeviceUUID { get; set; }
        public string Language { get; set; }
        public string LoggedInUserName { get; set; }
        public string DevicePIN { get; set; }
        public int RoleID { get; set; }
        public bool IsPinGenerate { get; set; }
        public int ParentUserId { get; set; }
        public bool IsRetail { get; set; }
    }
}
