/*
 * Models order printing settings. OrderConfigurationRequest sends the print and fire flags with
 * the caller's user name and parent user id. OrderConfigurationResponse returns the stored record
 * as OrderConfigurationResponseData with status text.
 */
using System.Web;

namespace MobileApp.Model
{
    public class OrderConfigurationRequest
    {
        /// <summary>
        /// These flags are plain bools, so an unset flag is false and cannot be told apart from an
        /// explicit false.
        /// </summary>
        public bool PrintOrderOnPayment { get; set; }
        public bool PrintAllItem { get; set; }
        public bool PrintOnlyNewItem { get; set; }
        public bool FireOrdersUponSavingAnOrder { get; set; }
        public string LoggedInUserName { get; set; }

        public int ParentUserId { get; set; }
    }

    public class OrderConfigurationResponseData
    {
        public int OrderConfigurationID { get; set; }
        public int UserID { get; set; }
        public bool PrintOrderOnPayment { get; set; }
        public bool PrintAllItem { get; set; }
        public bool PrintOnlyNewItem { get; set; }
        public bool IsDelete { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// The dates are strings, kept in whatever format the sender supplies.
        /// </summary>
        public string CreateDate { get; set; }
        public string ModifyDate { get; set; }
        public bool FireOrdersUponSavingAnOrder { get; set; }
    }
    public class OrderConfigurationResponse
    {
        /// <summary>
        /// Null status strings are stored as empty strings, so only ResponseData can read null.
        /// </summary>
        public string Status { get { return _Status; } set { if (value == null) { _Status = string.Empty; } else { _Status = value; } } }
        public string StatusCode { get { return _StatusCode; } set { if (value == null) { _StatusCode = string.Empty; } else { _StatusCode = value; } } }
        public string Message { get { return _Message; } set { if (value == null) { _Message = string.Empty; } else { _Message = value; } } }
        public OrderConfigurationResponseData ResponseData { get; set; }

        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
    }
}
