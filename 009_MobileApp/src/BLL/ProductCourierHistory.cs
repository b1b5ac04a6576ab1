/*
 * Records a snapshot of a product listing's reference fields, PaygateReference, the two courier
 * references, ServiceJson, ServiceKey and WaybillNumber, mirroring the same-named fields on
 * ProductListing, together with a RecieveID and creation date.
 */
using System;

namespace MobileApp.BLL
{
    public class ProductCourierHistory
    {
        public long ID { get; set; }
        public long ProductListingID { get; set; }
        public long RecieveID { get; set; }
        public string PaygateReference { get; set; }
        public string CourierQReference { get; set; }
        public string CourierCReference { get; set; }
        /// <summary>
        /// Kept as a raw string; nothing in this class parses it.
        /// </summary>
        public string ServiceJson { get; set; }
        public string ServiceKey { get; set; }
        public string WaybillNumber { get; set; }
        public DateTime CreateDate { get; set; }
        public ProductCourierHistory()
        {
        }

        /// <summary>
        /// Copies all ten properties; the strings are shared references, and C# strings cannot be
        /// changed in place.
        /// </summary>
        public ProductCourierHistory(ProductCourierHistory other)
        {
            this.ID = other.ID;
            this.ProductListingID = other.ProductListingID;
            this.RecieveID = other.RecieveID;
            this.PaygateReference = other.PaygateReference;
            this.CourierQReference = other.CourierQReference;
            this.CourierCReference = other.CourierCReference;
            this.ServiceJson = other.ServiceJson;
            this.ServiceKey = other.ServiceKey;
            this.WaybillNumber = other.WaybillNumber;
            this.CreateDate = other.CreateDate;
        }
    }
}
