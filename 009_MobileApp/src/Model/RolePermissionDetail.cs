/*
 * Links one role to a ModuleDetails list, which starts null unless assigned.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class RolePermissionDetail
    {
        public int RoleID { get; set; }
        public string RoleName { get; set; }
        public List<ModuleDetail> ModuleDetails { get; set; }
    }
}
