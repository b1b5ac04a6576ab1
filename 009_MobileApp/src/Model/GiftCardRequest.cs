/*
 * Gift card operation request holding card, merchant and terminal identifiers, code numbers, and
 * tax settings. Amounts and taxes are double; strings start null and numbers start at 0.
 */
namespace MobileApp.Model
{
    public class GiftCardRequest
    {
        public int FunctionCode { get; set; }

        public int UserId { get; set; }

        public double Amount { get; set; }

        public string CardNumber { get; set; }

        public string MerchantId { get; set; }

        public string TerminalId { get; set; }

        public string Category { get; set; }

        public int MessageType { get; set; }

        public string PinNumber { get; set; }

        public bool IsAllowServiceTax { get; set; }

        /// <summary>
        /// A bool flag; it defaults to false.
        /// </summary>
        public bool IsTaxEnable { get; set; }

        public double MunicipalTax { get; set; }

        public double SaleTax { get; set; }

        public string CalculationType { get; set; }

        public double TransactionAmount { get; set; }

        public double ServiceTax { get; set; }

        public int Type { get; set; }

        public string OrderId { get; set; }

        public string DeviceType { get; set; }

        /// <summary>
        /// Nullable, so null can mark the absence of an employee, separate from id 0.
        /// </summary>
        public int? EmployeeId { get; set; }
    }
}
