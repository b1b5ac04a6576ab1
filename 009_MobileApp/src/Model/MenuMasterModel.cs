/*
 * MenuMaster describes one menu entry with nullable ids, a nullable flag and string dates;
 * MenuMasterResponse returns a list of them with status text.
 */
using System.Collections.Generic;
using System.Web;

namespace MobileApp.Model
{
    public class MenuMaster
    {
        public int? MenuID { get; set; }
        public string MenuName { get; set; }
        public string MenuUrl { get; set; }
        /// <summary>
        /// IsActive is bool?, so an unset value reads as null, not false.
        /// </summary>
        public bool? IsActive { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public string ModifiedOn { get; set; }
    }
    public class MenuMasterResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }

        public List<MenuMaster> ResponseData { get; set; }
    }
}
