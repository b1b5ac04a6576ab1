/*
 * Holds one day's sale totals by tender type, plus an invoice number.
 */
namespace MobileApp.Model
{
    public class CashSaleDashboardResponse
    {
        public int DateDay { get; set; }
        public double Cash_Sale { get; set; }
        public double Credit { get; set; }
        public double Debit { get; set; }
        public double Check { get; set; }
        public double GiftCard { get; set; }

        /// <summary>
        /// This field is public, so writing it directly skips the setter and can store null. Going
        /// through InvoiceNumber turns null into an empty string.
        /// </summary>
        public string _InvoiceNumber = string.Empty;

        public string InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set
            {
                if (value == null)
                {
                    _InvoiceNumber = string.Empty;
                    return;
                }
                _InvoiceNumber = value;
            }
        }
    }
}
