/*
 * Holds the result of a receipt-configuration call: three status strings that can never read back
 * as null, plus a data object carrying the merchant's receipt layout settings. The string setters
 * turn a null into an empty string, and the backing fields start empty, so callers can compare or
 * trim Status, StatusCode or Message without a null check. ResponseData is a plain auto-property
 * and stays null until something assigns it, so callers must check it before reading its fields.
 */
using System;

namespace MobileApp.Model
{
    public class ReceiptConfigurationResponse
    {
        #region "Public Property"

        /// <summary>
        /// Assigning null stores string.Empty, so setting Status = null and then reading it gives
        /// "" rather than null.
        /// </summary>
        public string Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if (value == null)
                {
                    this._Status = string.Empty;
                }
                else
                {
                    this._Status = value;
                }
            }
        }

        public string StatusCode
        {
            get
            {
                return this._StatusCode;
            }
            set
            {
                if (value == null)
                {
                    this._StatusCode = string.Empty;
                }
                else
                {
                    this._StatusCode = value;
                }
            }
        }

        public string Message
        {
            get
            {
                return this._Message;
            }
            set
            {
                if (value == null)
                {
                    this._Message = string.Empty;
                }
                else
                {
                    this._Message = value;
                }
            }
        }

        /// <summary>
        /// Unlike the three strings, this has no null guard, so it is null on a fresh instance.
        /// </summary>
        public ReceiptConfigurationResponseData ResponseData { get; set; }

        #endregion

        #region "Private Variable"
        /// <summary>
        /// These initializers run before the constructor body even though the fields are declared
        /// after the properties, so the getters return empty strings on a new instance.
        /// </summary>
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        #endregion

        #region "Constructor"
        public ReceiptConfigurationResponse()
        {
            //Blank Constructor.
        }
        #endregion
    }

    /// <summary>
    /// Receipt configuration values; every member is a plain auto-property, so strings default to
    /// null, ints to 0 and flags to false when a sender leaves them out.
    /// </summary>
    public class ReceiptConfigurationResponseData
    {
        #region "Public Property"
        public int RecConfigId { get; set; }
        public string MerchantID { get; set; }
        public string LoggedInUserName { get; set; }
        public string BusinessName { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string PhoneNumber { get; set; }
        public bool IsReviewGenerationEnable { get; set; }
        public int UserID { get; set; }
        public string CustomHeaderText { get; set; }
        public bool IsOrderNoteEnable { get; set; }
        public bool IsCashierNameEnable { get; set; }
        public bool IsLineItemsEnable { get; set; }
        public string Modifiers { get; set; }
        public bool IsModifierGroupNamesEnable { get; set; }
        public bool IsGroupItemsByGuestEnable { get; set; }
        public string CustomFooterText { get; set; }
        public bool IsOnlineReceiptURLEnable { get; set; }
        public bool IsBarcodeEnable { get; set; }
        public bool IsCustomerInformationEnable { get; set; }
        public bool IsAddSpaceReceiptsEnable { get; set; }
        public bool IsReceiptLogoFlagEnable { get; set; }
        public string ReceiptLogoPath { get; set; }
        /// <summary>
        /// Nullable, so an absent date stays null instead of becoming DateTime.MinValue.
        /// </summary>
        public DateTime? CreateDate { get; set; }
        public DateTime? Modifydate { get; set; }

        #endregion 
    }
}
