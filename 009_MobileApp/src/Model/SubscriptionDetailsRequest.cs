/*
 * Request describing a subscription, mirroring the fields of SubscriptionDetailsListResponseData
 * but with non-nullable numbers, string dates and extra fields for bank account payment, app name,
 * logged-in user and parent user id. There are no null guards here: strings default to null and
 * numbers to 0.
 */
using System.Xml.Serialization;

namespace MobileApp.Model
{
    public class SubscriptionDetailsRequest
    {
        public int SubscriptionId { get; set; }
        public string SubscriptionName { get; set; }
        public string InvoiceNumber { get; set; }
        public string ScheduleStartDate { get; set; }
        public string ScheduleEndDate { get; set; }
        public double Amount { get; set; }
        public double TaxRateInPercentage { get; set; }
        public double TaxAmount { get; set; }
        public double TotalAmount { get; set; }
        public string Comments { get; set; }
        public string Frequency { get; set; }
        public int FrequencyDays { get; set; }
        /// <summary>
        /// WeekDaysName holds an int, unlike the text Frequency field beside it.
        /// </summary>
        public int FrequencyMonth { get; set; }
        public int WeekDaysName { get; set; }
        public string NextChargeDate { get; set; }
        public string CardNumber { get; set; }
        public string ExpiryDate { get; set; }
        public string CVV { get; set; }
        public string ZipCode { get; set; }
        public string CardHolderName { get; set; }
        public string ReceiptEmailId { get; set; }
        public string ReceiptMobileNumber { get; set; }
        public bool IsActive { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// CredateDate is the member name for the creation date, so any code reading it must use
        /// this exact spelling.
        /// </summary>
        public string CredateDate { get; set; }
        public string ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
        public string LoggedInUserName { get; set; }
        public bool IsAdvancePayment { get; set; }
        public bool IsInvoicePayment { get; set; }

        public string PaymentMethod { get; set; }

        /// <summary>
        /// AccountNumber and RoutingNumber sit beside the card fields; both sets exist on one
        /// request and nothing here chooses between them.
        /// </summary>
        public string AccountNumber { get; set; }
        public string RoutingNumber { get; set; }
        public string AppName { get; set; }
        public int ParentUserId { get; set; }
    }
}
