/*
 * String-only description of a direct debit's creditor: number, name, address, postal code, city,
 * language, country and a refusal code, none of them validated.
 */
namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Models
{
    public class CreditorModel
    {
        public string Number { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public string LanguageCode { get; set; }

        public string RefusalCode { get; set; }

        public string CountryName { get; set; }
    }
}
