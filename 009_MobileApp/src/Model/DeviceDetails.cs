/*
 * Describes one registered device: its unique ID, PIN, owner email and user, plus audit fields.
 * Nullable IDs can be absent, and created and modified times are plain strings.
 */
namespace MobileApp.Model
{
    public class DeviceDetails
    {
        public int? id { get; set; }
        public string Pin { get; set; }
        public string DeviceUniqueID { get; set; }
        public string EmailID { get; set; }
        public int? UserId { get; set; }
        public bool IsSubUser { get; set; }
        public string DeviceType { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public string ModifiedOn { get; set; }
    }
}
