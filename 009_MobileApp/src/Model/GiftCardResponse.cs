/*
 * Gift card reply with an unguarded status envelope and double amounts; any of its strings may be
 * null.
 */
namespace MobileApp.Model
{
    public class GiftCardResponse
    {
        public string StatusCode { get; set; }

        public string Status { get; set; }

        public string Message { get; set; }

        public double AmountAvailable { get; set; }

        public double ServiceTax { get; set; }

        public double MunicipalTax { get; set; }

        public double SaleTax { get; set; }

        public double TotalAmountIncludeTax { get; set; }
    }
}
