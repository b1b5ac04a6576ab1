using System.Linq;
using MobileApp.Models;

namespace MobileApp.Helpers
{
    /// <summary>
    /// Card number checks for the card entry page.
    /// </summary>
    public static class CreditCardHelp
    {
        /// <summary>
        /// Luhn check over the digits; spaces and other separators are skipped, and a number with
        /// fewer than 12 digits is refused.
        /// </summary>
        public static bool IsACreditCardValid(string number)
        {
            var digits = (number ?? "").Where(char.IsDigit).Select(c => c - '0').Reverse().ToArray();
            if (digits.Length < 12)
                return false;

            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                int d = digits[i];
                if (i % 2 == 1)
                {
                    d *= 2;
                    if (d > 9)
                        d -= 9;
                }
                sum += d;
            }
            return sum % 10 == 0;
        }

        /// <summary>
        /// The card system from the leading digits (the card entry page asks with the first digit
        /// only): 2 Mir, 34/37 American Express, 35 JCB, 4 Visa, 5 MasterCard, 6 Discover.
        /// </summary>
        public static CardType GetCardType(string number)
        {
            var digits = new string((number ?? "").Where(char.IsDigit).ToArray());
            if (digits.Length == 0)
                return CardType.Undefined;
            if (digits.StartsWith("34") || digits.StartsWith("37"))
                return CardType.AmericanExpress;
            if (digits.StartsWith("35"))
                return CardType.JCB;
            switch (digits[0])
            {
                case '2': return CardType.Mir;
                case '4': return CardType.Visa;
                case '5': return CardType.MasterCard;
                case '6': return CardType.Discover;
                default: return CardType.Undefined;
            }
        }
    }
}
