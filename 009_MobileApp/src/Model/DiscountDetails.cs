/*
 * Describes one discount: its ID, name, merchant and type, a Value with an IsDollar flag, active
 * and deleted flags, and audit fields whose nullable IDs may be absent.
 */
using System;

namespace MobileApp.Model
{
    public class DiscountDetails
    {
        public int DiscountID { get; set; }
        public string DiscountName { get; set; }
        public string MerchantID { get; set; }
        public int? TypeID { get; set; }
        public string Type { get; set; }
        public bool? IsActive { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
        public decimal Value { get; set; }
        public bool IsDollar { get; set; }
        public bool IsDeleted { get; set; }
    }
}
