/*
 * Request carrying syncing and update flags for a user name, plus the logged-in user name and
 * parent user id.
 */
namespace MobileApp.Model
{
    public class SyncingRequest
    {
        public bool IsSyncing { get; set; }
        public string UserName { get; set; }
        public bool IsUpdate { get; set; }
        public string LoggedInUserName { get; set; }
        public int ParentUserId { get; set; }
    }
}
