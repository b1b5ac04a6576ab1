/*
 * Merchant tax settings row: user id, merchant name and MID, two required tax flags, and service,
 * sale and municipal rates as doubles. It also has a decimal ReducedStateTax and an optional
 * auto-calculate flag.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class GetBelviriaUserDetailByIndustry_Result
    {
        public int userid { get; set; }
        public string Merchantname { get; set; }
        public string MID { get; set; }
        public bool IsTaxesEnables { get; set; }
        public bool IsServiceTax { get; set; }
        public double ServiceTax { get; set; }
        public double SaleTax { get; set; }
        public double MunicipalTaxs { get; set; }
        public decimal ReducedStateTax { get; set; }
        public Nullable<bool> IsTaxAutoCalculate { get; set; }
    }
}
