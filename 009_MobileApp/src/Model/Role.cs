/*
 * Describes a role; IsActive and the CreatedBy and ModifiedBy ids are nullable, and both dates are
 * kept as unparsed strings.
 */
namespace MobileApp.Model
{
    public class Role
    {
        public int RoleID { get; set; }
        public string RoleName { get; set; }
        public bool? IsActive { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
    }
}
