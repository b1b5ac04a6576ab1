/*
 * Status envelope whose payload is a RoleDetail held under RoleData rather than ResponseData.
 */
namespace MobileApp.Model
{
    public class AddUpdateRoleResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public RoleDetail RoleData { get; set; }
    }
}
