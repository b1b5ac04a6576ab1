/*
 * Every field is nullable, so null marks a value that was not supplied, distinct from false or
 * zero; test HasValue before reading.
 */
namespace MobileApp.Model
{
    public class GetCashDiscount
    {
        public bool? IsApproved { get; set; }

        public string CountryCode { get; set; }

        public bool? IsUSbased { get; set; }

        public bool? IsNewMerchantBusinessProcess { get; set; }

        public string AverageTransactionSize { get; set; }

        public decimal? DiscountOnCash { get; set; }

        public decimal? ActualDiscount { get; set; }

        public bool? ISDiscountApply { get; set; }
    }
}
