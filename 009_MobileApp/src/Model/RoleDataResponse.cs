/*
 * Status strings plus one RoleDetail; all are plain auto-properties and may be null.
 */
namespace MobileApp.Model
{
    public class RoleDataResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public RoleDetail RoleData { get; set; }
    }
}
