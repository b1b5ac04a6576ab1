/*
 * Returns a list of top selling product rows under the usual null-to-empty status triple.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace MobileApp.Model
{
    public class TopSellingProducts
    {
        public int ItemId { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// Quantity, InventoryID, UserId, TotalAmount and IssueDate are nullable, so an unset value
        /// reads null rather than zero; ItemId reads 0 when unset.
        /// </summary>
        public int? Quantity { get; set; }
        public int? InventoryID { get; set; }
        public string InvoiceNumber { get; set; }
        public int? UserId { get; set; }
        public double? TotalAmount { get; set; }

        public DateTime? IssueDate { get; set; }
    }

    public class TopSellingProductsResponse
    {
        private string _Status = string.Empty;

        public string Status
        {
            get { return _Status; }
            set { _Status = value ?? string.Empty; }
        }

        private string _StatusCode = string.Empty;

        public string StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value ?? string.Empty; }
        }

        private string _Message = string.Empty;

        public string Message
        {
            get { return _Message; }
            set { _Message = value ?? string.Empty; }
        }

        public List<TopSellingProducts> ResponseData { get; set; }
        /// <summary>
        /// The constructor starts ResponseData as an empty list, so a fresh instance can be
        /// enumerated without a null check.
        /// </summary>
        public TopSellingProductsResponse()
        {
            ResponseData = new List<TopSellingProducts>();
        }

        /// <summary>
        /// Count is set on its own and is not derived from ResponseData.Count.
        /// </summary>
        public int Count { get; set; }
    }
}
