/*
 * Holds an address and splits its text into display lines of width 30 through Formatter, padding
 * the result to at least four lines so indexes 0 to 3 always exist. The indexer rebuilds the parts
 * on every access.
 */
using System.Linq;
using MobileApp.BLL;

namespace MobileApp.Forms.Items
{
    public class FormattedAddress
    {
        public string Address { get; set; }

        public string Country { get; set; }

        public string PostalCode { get; set; }

        public string[] GetAddressParts()
        {
            var list = Formatter.WordWrap(Address, 30).ToList();
            // If wrapping gives 2 lines, two empty strings are appended for a length of 4; longer
            // results are kept whole.
            if (list.Count < 4)
            {
                for (var i = list.Count; i < 4; i++)
                {
                    list.Add(string.Empty);
                }
            }

            return list.ToArray();
        }

        public string GetWrapped ()
        {
            return Formatter.Wrap(Address, 30);
        }

        public string this[int index]
        {
            get { return GetAddressParts()[index]; }
        }
    }
}
