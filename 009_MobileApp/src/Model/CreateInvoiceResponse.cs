/*
 * Holds the result of an invoice creation call: three status strings plus a
 * CreateInvoiceResponseData payload describing the invoice. The status strings start empty and
 * replace any assigned null with an empty string, so callers can read them without null checks.
 * The payload and its members have no such guard and may be null. The setter checks are the only
 * logic here.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class CreateInvoiceResponse
    {
        private string _Status = string.Empty;
        /// <summary>
        /// Assigning null stores an empty string instead, so Status never reads back as null.
        /// StatusCode and Message below follow the same rule.
        /// </summary>
        public string Status { get { return _Status; } set { if (value == null) { this._Status = string.Empty; } else { this._Status = value; } } }
        private string _StatusCode = string.Empty;
        public string StatusCode { get { return _StatusCode; } set { if (value == null) { this._StatusCode = string.Empty; } else { this._StatusCode = value; } } }
        private string _Message = string.Empty;
        public string Message { get { return _Message; } set { if (value == null) { this._Message = string.Empty; } else { this._Message = value; } } }
        /// <summary>
        /// Unlike the status strings, this payload has no default and stays null unless assigned.
        /// </summary>
        public CreateInvoiceResponseData ResponseData { get; set; }
    }
    /// <summary>
    /// Invoice fields returned with the response. Every member is a plain property or field, so
    /// missing values stay null, zero or false.
    /// </summary>
    public class CreateInvoiceResponseData
    {
        public int Id { get; set; }
        public List<Items> Items { get; set; }


        /// <summary>
        /// Nullable doubles let an absent tax or total be told apart from a value of zero.
        /// </summary>
        public double? TaxPercentage { get; set; }
        public double? TaxAmount { get; set; }
        public CustomerInformation CustomerInfo { get; set; }
        public MerchantInfo MerchantInfo { get; set; }
        public List<InvoiceDetailAttachments> invoiceDetailAttachments { get; set; }
        public List<AdditionalRecipient> AdditionalRecipients { get; set; }
        public string SendVia { get; set; }
        public double? TotalAmount { get; set; }
        public double? SubTotalAmount { get; set; }
        public string InvoiceNumber { get; set; }
        public int UserId { get; set; }
        public string CountryCode { get; set; }
        /// <summary>
        /// Dates such as DueDate and RecurringEndDate are kept as strings, and nothing here parses
        /// them or checks their format.
        /// </summary>
        public string DueDate { get; set; }
        public string Language { get; set; }
        public bool IsSubUser { get; set; }
        public string TenderType { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string LoggedInUserName { get; set; }
        public bool IsRecurringPayment { get; set; }
        public RecurringScheduleDetail RecurringSchedule { get; set; }
        private string[] _AllowedPaymentMethod;
        /// <summary>
        /// Backed by an explicit field with no null check, so the array stays null until set, and
        /// an assigned array is stored by reference.
        /// </summary>
        public string[] AllowedPaymentMethod { get { return this._AllowedPaymentMethod; } set { this._AllowedPaymentMethod = value; } }
        public List<OrderDiscount> OrderDiscounts { get; set; }
        public bool IsVerifoneInvoice { get; set; }
        public bool? IsRetail { get; set; }
        public bool AllowCardOnFile { get; set; }
        public List<Reminders> Reminders { get; set; }
        public bool IsReminder { get; set; }
        public bool IsShippingAddress { get; set; }
        public bool AllowTip { get; set; }
        public bool IsOptinRewardProgram { get; set; }
        public string InvoiceMessage { get; set; }
        public string InvoiceTitle { get; set; }
        public string ReceiptURL { get; set; }
        public string PaymentStatus { get; set; }
        public bool TotalAmountPaid { get; set; }
        public string RecurringEndDate { get; set; }
        public bool AllowAutomaticPayment { get; set; }
        public string SendInvoice { get; set; }
        public bool IsDraft { get; set; }
        public double Discount { get; set; }
        public string Parent_InvoiceNumber { get; set; }
        public bool IsSpanishLanguage { get; set; }
        public string CreateInvoiceFrom { get; set; }
        public string UpdateInvoiceFrom { get; set; }
        public string TerminalID { get; set; }




    }
}
