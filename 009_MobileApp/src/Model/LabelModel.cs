/*
 * Carries label data: LabelRequest holds one label's fields plus the caller's user name and parent
 * user id, and LabelResponse returns status text with a list of Label records.
 */
using System.Collections.Generic;
using System.Web;

namespace MobileApp.Model
{
    public class LabelRequest
    {
        public int LabelID { get; set; }
        public string LabelName { get; set; }
        public bool IsActive { get; set; }
        public string LoggedInUserName { get; set; }
        public int? CreatedBy { get; set; }
        /// <summary>
        /// Dates here are plain strings with no parsing, so their format is whatever the sender
        /// supplies.
        /// </summary>
        public string CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
        public string ColorCode { get; set; }
        public int? OrderId { get; set; }
        public string StartDateTime { get; set; }
        public bool IsRetail { get; set; }

        public int ParentUserId { get; set; }

    }
    public class LabelResponse
    {
        /// <summary>
        /// These are plain auto-properties, so unlike the wrapped status strings elsewhere they can
        /// read null.
        /// </summary>
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }

        public List<Label> ResponseData { get; set; }
    }
}
