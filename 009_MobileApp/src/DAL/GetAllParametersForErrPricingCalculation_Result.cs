/*
 * Pricing parameter row with required decimal values (QualRate, NetworkFee, SurCharge,
 * OtherItemRate, Discount and CardNotPresentFee) alongside string fee class, description and tier
 * fields.
 */
namespace MobileApp.DAL
{
    public partial class GetAllParametersForErrPricingCalculation_Result
    {
        public decimal QualRate { get; set; }
        public string FeeClass { get; set; }
        public decimal NetworkFee { get; set; }
        public decimal SurCharge { get; set; }
        public string Description { get; set; }
        public decimal OtherItemRate { get; set; }
        public decimal Discount { get; set; }
        public decimal CardNotPresentFee { get; set; }
        public string AvgTier { get; set; }
        public string Tier1 { get; set; }
        public string Tier2 { get; set; }
        public string Tier3 { get; set; }
    }
}
