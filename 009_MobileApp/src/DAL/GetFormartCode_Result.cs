/*
 * Pairs a format code string with a merchant category industry string.
 */
namespace MobileApp.DAL
{
    public partial class GetFormartCode_Result
    {
        public string FormatCode { get; set; }
        public string AMEXMerchantCategoryIndustry { get; set; }
    }
}
