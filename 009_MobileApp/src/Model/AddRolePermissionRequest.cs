/*
 * Carries a role-permission request: module and group ids, a parent user id, the acting user name
 * and a list of RoleDetails. RoleAcess stays null unless assigned.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class AddRolePermissionRequest
    {
        public string LoggedInUserName { get; set; }
        public bool IsRetail { get; set; }
        public int ModuleId { get; set; }

        public int ModuleGroupId { get; set; }

        public List<RoleDetails> RoleAcess { get; set; }

        public int ParentUserId { get; set; }

    }
}
