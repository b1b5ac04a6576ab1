/*
 * Role record where IsActive and CreatedBy are non-nullable, so they read false and 0 when unset,
 * while the modifier, user, copy and assigned role ids are nullable and can be null.
 */
namespace MobileApp.Model
{
    public class RoleDetail
    {
        public int RoleID { get; set; }
        public string RoleName { get; set; }
        public bool IsActive { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
        public int? UserId { get; set; }
        public int? CopyRoleId { get; set; }
        public int? AssignedRoleId { get; set; }
    }
}
