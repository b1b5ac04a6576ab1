/*
 * Holds a user's store key, entity and location identifiers and audit fields, and links back to
 * the owning User through a virtual User property.
 */
namespace MobileApp.DAL
{
    using System;

    public class ACHProfitStarDetails
    {
        public int Id { get; set; }
        public Nullable<int> UserId { get; set; }
        public Nullable<long> StoreId { get; set; }
        public string storeKey { get; set; }
        public Nullable<int> entityId { get; set; }
        public Nullable<long> LocationId { get; set; }
        public Nullable<bool> IsActive { get; set; }
        public Nullable<System.DateTime> createddatetime { get; set; }
        public string createdby { get; set; }

        public virtual User User { get; set; }
    }
}
