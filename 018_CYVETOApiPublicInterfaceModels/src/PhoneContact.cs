using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CYVETO.Api.PublicInterface.Models
{
    public class PhoneContact
    {
        public string Code { get; set; }
        public string Number { get; set; }
        public bool IsSMS { get; set; }
        public bool IsPreferred { get; set; }

        /// <summary>
        /// The whole value must be exactly Home or Mobile, case-sensitive. Null or empty passes.
        /// </summary>
        [RegularExpression("Home|Mobile", ErrorMessage = "The PhoneType must be Home or Mobile.")]
        public string Type { get; set; }

        public PhoneContact Clone() => (PhoneContact)MemberwiseClone();

        public string NumberWithAreaCode()
        {
            var codeWithNumber = new[] { Code, Number };
            // Blank parts are skipped: a null Code with Number "456789" gives "456789".
            return string.Join(" ", codeWithNumber.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        /// <summary>
        /// Splits at the first space: "07123 456789" gives Code "07123" and Number "456789", and
        /// the rest is joined without spaces, so "01632 960 123" gives Number "960123". With no
        /// space, or a leading one, the whole text becomes Number. Numbers starting 7 or 07 count
        /// as SMS and are preferred. Null throws.
        /// </summary>
        public static PhoneContact Parse(string number)
        {
            var contact = new PhoneContact
            {
                Code = number.IndexOf(" ") > 0 ? number.Split(' ')[0] : null,
                Number = number.IndexOf(" ") > 0 ? string.Concat(number.Split(' ').Skip(1)) : number,
                IsSMS = number.Trim().StartsWith("7") || number.Trim().StartsWith("07")
            };

            if (contact.IsSMS)
            {
                contact.IsPreferred = true;
            }

            return contact;
        }

    }
}
