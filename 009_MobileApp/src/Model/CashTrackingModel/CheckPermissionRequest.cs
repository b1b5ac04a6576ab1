/*
 * Sends a user name, parent user id and device PIN so the service can check a permission.
 */
namespace MobileApp.Model.CashTrackingModel
{
    public class CheckPermissionRequest
    {
        public string LoggedInUserName { get; set; }
        public int? ParentUserId { get; set; }
        public string DevicePIN { get; set; }
    }
}
