/*
 * Plain request values naming a role, module and module group by text and by id; the three int ids
 * default to 0 and IsRetail to false when unset.
 */
namespace MobileApp.Model
{
    public class RolePermisionRequest
    {
        #region Public Properties
        public string LoggedInUserName { get; set; }
        public string ModuleName { get; set; }
        public string RoleName { get; set; }
        public string ModuleGroupName { get; set; }
        public bool IsRetail { get; set; }
        public int RoleID { get; set; }
        public int ModuleID { get; set; }
        public int ParentUserId { get; set; }
        #endregion

    }
}
