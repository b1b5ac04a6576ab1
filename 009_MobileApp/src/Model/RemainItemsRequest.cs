/*
 * Groups login, invoice, tender and device values into one request object; every member is a plain
 * auto-property, so unset strings are null, the flags false and ParentUserId 0.
 */
namespace MobileApp.Model
{
    public class RemainItemsRequest
    {
        #region "Public Property"
        public string UserName { get; set; }
        public string Password { get; set; }
        public string InvoiceNumber { get; set; }
        public string TenderType { get; set; }
        public string Parent_InvoiceNumber { get; set; }

        public bool IsSubUser { get; set; }

        public string LoggedInUserName { get; set; }

        public string DevicePIN { get; set; }

        public bool IsRetail { get; set; }
        public int ParentUserId { get; set; }
        #endregion
    }
}
