/*
 * Request data for editing an invoice series. It carries the item list, tax and totals, customer
 * and recipients, recurrence and reminder settings, payment options and draft state. Every member
 * is a plain auto-property, so unset lists, arrays and nested objects stay null, and unset numbers
 * and flags stay zero or false.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class EditSeriesRequest
    {
        public int Id { get; set; }
        /// <summary>
        /// Carries both Id and InvoiceId, and InvoiceNumber beside Parent_InvoiceNumber; nothing
        /// here ties these values together.
        /// </summary>
        public int InvoiceId { get; set; }
        public List<Items> Items { get; set; }
        /// <summary>
        /// Nullable doubles let an absent tax or total differ from zero, while Discount is a plain
        /// double defaulting to 0.
        /// </summary>
        public double? TaxPercentage { get; set; }
        public double? TaxAmount { get; set; }
        public string MerchantId { get; set; }
        public CustomerInformation CustomerInfo { get; set; }
        public List<AdditionalRecipient> AdditionalRecipients { get; set; }
        public string SendVia { get; set; }
        public double? TotalAmount { get; set; }
        public double? SubTotalAmount { get; set; }
        public string InvoiceNumber { get; set; }
        public string Parent_InvoiceNumber { get; set; }
        public int UserId { get; set; }
        public string CountryCode { get; set; }
        /// <summary>
        /// DueDate and RecurringEndDate are plain strings, with no parsing or format check here.
        /// </summary>
        public string DueDate { get; set; }
        public string Language { get; set; }
        public bool IsSubUser { get; set; }
        public bool IsOptinRewardProgram { get; set; }
        public string TenderType { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string LoggedInUserName { get; set; }
        public bool IsRecurringPayment { get; set; }
        public RecurringScheduleDetail RecurringSchedule { get; set; }
        public string Attachment { get; set; }
        /// <summary>
        /// Unlike in CreateInvoiceResponseData, this array has no explicit backing field, but it
        /// likewise stays null until set.
        /// </summary>
        public string[] AllowedPaymentMethod { get; set; }
        public List<OrderDiscount> OrderDiscounts { get; set; }
        public bool AllowCardOnFile { get; set; }
        public List<Reminders> Reminders { get; set; }
        public bool IsReminder { get; set; }
        public bool IsShippingAddress { get; set; }
        public bool AllowTip { get; set; }
        public string InvoiceMessage { get; set; }
        public string InvoiceTitle { get; set; }
        public string RecurringEndDate { get; set; }
        public string SendInvoice { get; set; }
        public bool IsDraft { get; set; }
        public bool AllowAutomaticPayment { get; set; }
        public string ReferenceID { get; set; }
        public double Discount { get; set; }
        public string QuickBookInvoiceId { get; set; }
        public string AppName { get; set; }
    }
}
