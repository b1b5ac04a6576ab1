/*
 * Maps a CardType to a one-character display string, and returns an empty string for any type that
 * has no case.
 */
namespace MobileApp.Models
{
    public static class CreditCartInfoExtention
    {
        public static string GetLogo(this CardType cardType)
        {
            switch (cardType)
            {
                case CardType.MasterCard:
                    return "\xf1f1";

                case CardType.Visa:
                    return "\xf1f0";

                case CardType.AmericanExpress:
                    return "\xf1f3";

                case CardType.Discover:
                    return "\xf1f2";

                case CardType.JCB:
                    return "\xf24b";

                // Unlisted card types get an empty string, never null.
                default:
                    return "";
            }
        }
    }
}
