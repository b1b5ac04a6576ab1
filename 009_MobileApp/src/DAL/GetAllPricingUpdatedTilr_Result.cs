/*
 * Flat record of one settlement detail row. It holds an integer RCDRecordId key, seller and
 * terminal ids, a long run of TLRR_ fields, CAPN_ compliance fields, filler fields, and pricing
 * and fee values. Nearly every value, including amounts, dates and fee percentages, is held as a
 * string. Only the key, the optional UserID and the three optional flags are typed.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class GetAllPricingUpdatedTilr_Result
    {
        public int RCDRecordId { get; set; }
        public string AmexSellerId { get; set; }
        public string CreditTerminalID { get; set; }
        public string TLRR_AMEX_PAYEE_NUMBER { get; set; }
        public string TLRR_AMEX_SE_NUMBER { get; set; }
        public string TLRR_SE_UNIT_NUMBER { get; set; }
        public string TLRR_PAYMENT_YEAR { get; set; }
        public string TLRR_PAYMENT_NUMBER { get; set; }
        public string TLRR_RECORD_TYPE { get; set; }
        public string TLRR_DETAIL_RECORD_TYPE { get; set; }
        public string TLRR_SE_BUSINESS_DATE { get; set; }
        public string TLRR_AMEX_PROCESS_DATE { get; set; }
        public string TLRR_SOC_INVOICE_NUMBER { get; set; }
        /// <summary>
        /// Amounts are text, so any arithmetic or comparison first needs parsing.
        /// </summary>
        public string TLRR_SOC_AMOUNT { get; set; }
        public string TLRR_ROC_AMOUNT { get; set; }
        public string TLRR_CM_NUMBER { get; set; }
        public string TLRR_CM_REF_NO { get; set; }
        public string TLRR_SE_REF { get; set; }
        public string TLRR_SE_REF_EXPANSION_FILLER { get; set; }
        public string TLRR_ROC_NUMBER { get; set; }
        public string TLRR_TRAN_DATE { get; set; }
        public string TLRR_SE_REF_POA { get; set; }
        public string CAPN_NON_COMPLIANT_INDICATOR { get; set; }
        public string CAPN_NON_COMPLIANT_ERROR_CODE1 { get; set; }
        public string CAPN_NON_COMPLIANT_ERROR_CODE2 { get; set; }
        /// <summary>
        /// CAPN_NONCOMPLIANT_ERROR_CODE and CAPN_NON_COMPLIANT_ERROR_CODE are separate properties
        /// that differ only by one underscore, so code that maps fields by name must pick the
        /// intended one.
        /// </summary>
        public string CAPN_NONCOMPLIANT_ERROR_CODE { get; set; }
        public string CAPN_NON_COMPLIANT_ERROR_CODE { get; set; }
        public string NON_SWIPED_INDICATOR { get; set; }
        public string DATA_QUALITY_NON_COMPLIANT1 { get; set; }
        public string DATA_QUALITY_NON_COMPLIANT2 { get; set; }
        public string FILLER1 { get; set; }
        public string TLLR_CM_NUMBER_19 { get; set; }
        public string FILLER2 { get; set; }
        public string PRICING_TIER { get; set; }
        /// <summary>
        /// Fee percentages and fee amounts are strings as well.
        /// </summary>
        public string Mediator_Charged_Fee_Percentage { get; set; }
        public string Mediator_Charged_Fee { get; set; }
        public string Amex_Charged_Fee_Percentage { get; set; }
        public string Amex_Charged_Fee { get; set; }
        public string CardNotPresentFee { get; set; }
        /// <summary>
        /// Nullable flags: null is a third state, separate from false, so checks written as == true
        /// treat it like false.
        /// </summary>
        public Nullable<bool> IsAmountPaid { get; set; }
        public Nullable<bool> IsVoided { get; set; }
        public string PricingType { get; set; }
        /// <summary>
        /// CreatedOn and ReturnedDate are strings, not DateTime values, so ordering by them sorts
        /// as text.
        /// </summary>
        public string CreatedOn { get; set; }
        public Nullable<long> UserID { get; set; }
        public string ReturnedDate { get; set; }
        public Nullable<bool> ISrefunded { get; set; }
    }
}
