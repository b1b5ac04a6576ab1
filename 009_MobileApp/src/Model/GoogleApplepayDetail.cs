/*
 * Payment detail record. Amount is a decimal, while the date and transaction id are kept as plain
 * text.
 */
namespace MobileApp.Model
{
    public class GoogleApplepayDetail
    {
        public string Invoicenumber { get; set; }

        public decimal Amount { get; set; }

        public int Userid { get; set; }

        public string Username { get; set; }

        public string Transactiondate { get; set; }

        public string Transactionid { get; set; }

        public string DeviceType { get; set; }
    }
}
