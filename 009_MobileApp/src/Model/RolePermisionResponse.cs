/*
 * One module's entry with its group, and a RoleAcess list of per-role IsAllow flags that is null
 * until assigned.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class RolePermisionResponse
    {
        public int ModuleID { get; set; }
        public string ModuleName { get; set; }
        public string ModuleGroupName { get; set; }

        public int ModuleGroupId { get; set; }
        public List<RoleDetails> RoleAcess { get; set; }
    }
}
