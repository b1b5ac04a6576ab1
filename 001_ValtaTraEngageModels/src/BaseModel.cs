/*
 * Base for many models: a result code and message plus language, culture, country, currency and
 * company codes, all strings that stay null until set.
 */
namespace ValtaTra.Engage.Models
{
    public class BaseModel
    {
        public string ResultCode { get; set; }

        public string ResultMessage { get; set; }

        public string LanguageCode { get; set; }

        public string CultureCode { get; set; }

        public string CountryCode { get; set; }

        public string CurrencyCode { get; set; }

        public string CompanyCode { get; set; }

    }
}
