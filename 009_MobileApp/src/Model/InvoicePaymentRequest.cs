/*
 * Carries a payment against an existing invoice, identified by InvoiceNumber: amounts, tender and
 * method, card and transaction data, card-on-file choice, customer id and app name.
 */
namespace MobileApp.Model
{
    public class InvoicePaymentRequest
    {

        public string PaymentStatus { get; set; }
        public string TenderType { get; set; }
        public string InvoiceNumber { get; set; }

        public string CardNumber { get; set; }
        public string PaymentMethod { get; set; }
        public string TransactionId { get; set; }
        /// <summary>
        /// PaidAmount, TipAmount and SurchargeAmount are non-nullable doubles, so any that is not
        /// set is sent as 0; none is added into another here.
        /// </summary>
        public double PaidAmount { get; set; }
        public double TipAmount { get; set; }
        public string ACHAccountType { get; set; }
        public string AppName { get; set; }
        public int CustomerId { get; set; }
        public bool IsSignupdiscountReedem { get; set; }
        public bool AllowAutomaticPayment { get; set; }
        public string COFType { get; set; }
        /// <summary>
        /// COFId is an int and defaults to 0 when no stored payment method is chosen, while COFType
        /// stays null.
        /// </summary>
        public int COFId { get; set; }
        public double SurchargeAmount { get; set; }
    }
}
