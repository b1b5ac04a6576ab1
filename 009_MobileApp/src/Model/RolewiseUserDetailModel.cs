/*
 * Pairs a service reply envelope with a list of users, each carrying its role id and name and
 * whether it is a sub-user.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class RolewiseUserDetailResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<RolewiseUserDetail> ResponseData { get; set; }
    }

    public class RolewiseUserDetail
    {
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        /// <summary>
        /// UserId is nullable while RoleId is not, so a row can carry a role with no user id.
        /// </summary>
        public int? UserId { get; set; }
        public string EmailId { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsSubUser { get; set; }
    }
}
