/*
 * Carries the data the app sends to create, update, pay, split or refund an invoice: amounts, tax,
 * tip, discounts, items, card and customer data, and flags for recurrence, reminders and source
 * device. Every member is a plain auto-property with no logic, so nothing is checked or derived
 * here. Unset references and nullable amounts stay null, and unset non-nullable numbers and flags
 * stay 0 or false. Several members share a name with InvoiceInfoResponse but differ in type, so
 * values cannot always be copied across directly.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class InvoiceDetailsRequest
    {
        public int Id { get; set; }
        public List<Items> Items { get; set; }
        public List<SplitItems> SplitItems { get; set; }
        public CardDetails CardDetail { get; set; }
        public GiftCardDetails GiftCardDetail { get; set; }
        public MRDCDetailRequest MRDCRequest { get; set; }

        /// <summary>
        /// TaxPercentage, TaxAmount, TotalAmount and the other double? amounts here can be null,
        /// unlike the matching InvoiceInfoResponse properties, which turn null into 0.
        /// </summary>
        public double? TaxPercentage { get; set; }
        public double? TaxAmount { get; set; }
        public string MerchantId { get; set; }
        public long AchId { get; set; }
        public CustomerInformation CustomerInfo { get; set; }
        public string SendVia { get; set; }
        public double? TotalAmount { get; set; }
        // ActualInvoice Amount
        public double? ActualTotalAmount { get; set; }
        public double? SubTotalAmount { get; set; }
        public double? TipAmount { get; set; }
        public string InvoiceNumber { get; set; }
        public string PaymentStatus { get; set; }
        public int UserId { get; set; }
        public string CountryCode { get; set; }
        public string CompanyName { get; set; }
        public string DueDate { get; set; }
        public bool IsReviewGenerationEnable { get; set; }
        public string Language { get; set; }
        public Boolean IsSubUser { get; set; }
        public string PaymentMode { get; set; }
        public string TenderType { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        /// <summary>
        /// AmountTender and AmountChanges are non-nullable, so an unset value is sent as 0 rather
        /// than left out; no arithmetic links them.
        /// </summary>
        public double AmountTender { get; set; }
        public double AmountChanges { get; set; }
        public string Parent_InvoiceNumber { get; set; }
        public bool IsRefundedTip { get; set; }
        public string Reason { get; set; }
        public string RefundedItemId { get; set; }
        public string LoggedInUserName { get; set; }
        public string ReceiptNumber { get; set; }
        public string PaymentMethod { get; set; }
        /// <summary>
        /// RecurringEndDate is a string here but a DateTime? on InvoiceInfoResponse, so the text
        /// must be parsed when moving between the two.
        /// </summary>
        public string RecurringEndDate { get; set; }
        public bool IsRecurringPayment { get; set; }
        public string Picture { get; set; }
        /// <summary>
        /// AllowedPaymentMethod is a string array here, whereas InvoiceInfoResponse holds an
        /// AllowedPaymentMethodResponse object under the same name.
        /// </summary>
        public string[] AllowedPaymentMethod { get; set; }
        public double Discount { get; set; }
        public List<OrderDiscount> OrderDiscounts { get; set; }
        public List<SplitOrderDiscount> SplitOrderDiscounts { get; set; }

        public List<PaymentDetail> PaymentDetails { get; set; }

        public double PaidAmount { get; set; }
        public bool IsSplitPayment { get; set; }
        public bool IsIVULotoIDGenerate { get; set; }
        public string SystemTrace { get; set; }
        public string ReferenceNumber { get; set; }
        public string OrderType { get; set; }
        /// <summary>
        /// AllowCardOnFile is bool? here, so null can be told apart from false, while the response
        /// model uses a plain bool.
        /// </summary>
        public bool? AllowCardOnFile { get; set; }
        public List<Reminders> Reminders { get; set; }
        public bool IsReminder { get; set; }
        /// <summary>
        /// IsShippingAddress is a string here but a bool on InvoiceInfoResponse, so a conversion is
        /// needed when mapping between them.
        /// </summary>
        public string IsShippingAddress { get; set; }
        public bool AllowTip { get; set; }

        public bool SaveCustomerCard { get; set; }
        public string Message_Invoice { get; set; }
        public bool IsRetail { get; set; }
        public bool IsTipAdjusted { get; set; }
        /// <summary>
        /// PaidSubtotalAmount, PaidODAmount and PaidTaxAmount are not checked against PaidAmount or
        /// each other; callers must keep them consistent.
        /// </summary>
        public double PaidSubtotalAmount { get; set; }
        public double PaidODAmount { get; set; }
        public double PaidTaxAmount { get; set; }
        public double? PaidItemAmount { get; set; }

        public string OpenOrderID { get; set; }
        public string TableNumber { get; set; }

        public string AppName { get; set; }
        public string DeviceType { get; set; }
        public string TimeZone { get; set; }
        public int ParentUserId { get; set; }
        public int SubUserId { get; set; }
        public string CountryCodeKeyValue { get; set; }
        public string CreateInvoiceFrom { get; set; }
        public string UpdateInvoiceFrom { get; set; }
        public bool IsVerifoneInvoice { get; set; }
    }
}
