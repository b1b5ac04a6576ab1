/*
 * Pairs a role with an IsAllow flag, which is false when not set.
 */
namespace MobileApp.Model
{
    public class RoleDetails
    {
        public int RoleID { get; set; }
        public string RoleName { get; set; }
        public bool IsAllow { get; set; }
    }
}
