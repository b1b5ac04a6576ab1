/*
 * Record of a password forget or reset request keyed by a Guid. It holds optional user and
 * sub-user ids, the old password, request type and status strings, and required creation and
 * expiry times. It also links through navigation properties to MobileUserDetails and User.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class ForgetOrResetPasswordRequests
    {
        public System.Guid ID { get; set; }
        public Nullable<int> Userid { get; set; }
        public bool IsSubUser { get; set; }
        public string OldPassword { get; set; }
        public string RequestType { get; set; }
        public string Status { get; set; }
        public System.DateTime CreateDate { get; set; }
        public System.DateTime ExpiryDate { get; set; }
        public Nullable<int> SubUserid { get; set; }
    
        public virtual MobileUserDetails MobileUserDetails { get; set; }
        public virtual User User { get; set; }
    }
}
