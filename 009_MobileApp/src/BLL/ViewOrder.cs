/*
 * Presents an order's ID with its payment and courier reference strings, service JSON and waybill
 * number.
 */
namespace MobileApp.BLL
{
    public class ViewOrder
    {
        public long ID { get; set; }
        public string PaygateReference { get; set; }
        public string CourierQReference { get; set; }
        public string CourierCReference { get; set; }
        public string ServiceJson { get; set; }
        /// <summary>
        /// Spelled WayBillNumber here, while ProductListing and ProductCourierHistory use
        /// WaybillNumber.
        /// </summary>
        public string WayBillNumber { get; set; }
        public ViewOrder()
        {
        }

        /// <summary>
        /// Copies all six properties from other, which must not be null.
        /// </summary>
        public ViewOrder(ViewOrder other)
        {
            this.ID = other.ID;
            this.PaygateReference = other.PaygateReference;
            this.CourierQReference = other.CourierQReference;
            this.CourierCReference = other.CourierCReference;
            this.ServiceJson = other.ServiceJson;
            this.WayBillNumber = other.WayBillNumber;
        }
    }
}
