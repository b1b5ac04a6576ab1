/*
 * Reports printed quantities per item for one invoice, with the parent user and the logged-in
 * user.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class UpdatePrintedDataRequest
    {
        public int ParentUserId { get; set; }
        public string InvoiceNumber { get; set; }
        public string LoggedInUserName { get; set; }

        /// <summary>
        /// This is null until assigned, and code outside the class names the nested type
        /// UpdatePrintedDataRequest.ItemsQuantity.
        /// </summary>
        public List<ItemsQuantity> ItemQuantityDetails { get; set; } //ItemId,PrintQuantity
        public class ItemsQuantity
        {
            public int ItemId { get; set; }
            public int PrintQuantity { get; set; }
        }
    }
}
