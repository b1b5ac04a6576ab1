/*
 * Request body for an invoice: line items, tax, the customer and additional recipients, amounts,
 * invoice numbers and dates, language, tender and location, recurring schedule, reminders,
 * discounts and assorted flags. No property has a guard or initializer, so lists, strings and
 * nested objects are null and the flags false until set.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class CreateInvoiceRequest
    {
        public int Id { get; set; }
        public int InvoiceId { get; set; }
        public List<Items> Items { get; set; }
        /// <summary>
        /// Tax and the total amounts are nullable doubles, so an omitted value stays null instead
        /// of 0. Discount below is a plain double and reads 0 when unset.
        /// </summary>
        public double? TaxPercentage { get; set; }
        public double? TaxAmount { get; set; }
        public string MerchantId { get; set; }
        public string TerminalId { get; set; }
        public CustomerInformation CustomerInfo { get; set; }
        public List<AdditionalRecipient> AdditionalRecipients { get; set; }
        public string SendVia { get; set; }
        public double? TotalAmount { get; set; }
        public double? SubTotalAmount { get; set; }
        public string InvoiceNumber { get; set; }
        public string Parent_InvoiceNumber { get; set; }
        public int UserId { get; set; }
        public string CountryCode { get; set; }
        public string DueDate { get; set; }
        public string ModifiedDate { get; set; }
        public string PaidDate { get; set; }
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
        /// AllowedPaymentMethod is an array that is null until set, and its entries are free text
        /// with no check here.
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
        public string RecurringPaymentStatus { get; set; }
        public int ParentUserId { get; set; }
        public bool IsSpanishLanguage { get; set; }
        /// <summary>
        /// IsBackDateInvoice and BackInvoiceDateTime are separate: setting the flag does not fill
        /// the date string.
        /// </summary>
        public bool IsBackDateInvoice { get; set; }
        public string BackInvoiceDateTime { get; set; }
        public string CreateInvoiceFrom { get; set; }
        public string UpdateInvoiceFrom { get; set; }
        public bool IsVerifoneInvoice { get; set; }
    }
}
