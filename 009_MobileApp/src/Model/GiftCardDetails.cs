/*
 * Gift card data with card, device, merchant and terminal identifiers, code numbers, and amounts
 * and taxes held as double, so sums of these values can carry binary rounding error.
 */
namespace MobileApp.Model
{
    public class GiftCardDetails
    {
        public string CardNumber { get; set; }

        public string PinNumber { get; set; }

        /// <summary>
        /// Type, FunctionCode and MessageType are plain ints with no named values here; each reads
        /// 0 when unset.
        /// </summary>
        public int Type { get; set; }

        public string Category { get; set; }

        public string DeviceId { get; set; }
        
        public int FunctionCode { get; set; }

        public int UserId { get; set; }

        public double Amount { get; set; }

        public string MerchantId { get; set; }

        public string TerminalId { get; set; }

        public int MessageType { get; set; }

        public bool IsAllowServiceTax { get; set; }

        public double IsTaxEnable { get; set; }

        public double MunicipalTax { get; set; }

        public double SaleTax { get; set; }

        public string CalculationType { get; set; }

        public double TransactionAmount { get; set; }

        public double ServiceTax { get; set; }
    }
}
