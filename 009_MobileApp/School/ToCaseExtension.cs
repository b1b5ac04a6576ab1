using System.Globalization;

namespace MobileApp
{
    public static class ToCaseExtension
    {
        /// <summary>
        /// Capitalises the first letter of each word (month names come lower case in ru-RU), e.g.
        /// "сентябрь" gives "Сентябрь".
        /// </summary>
        public static string ToTitleCase(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            return CultureInfo.GetCultureInfo("ru-RU").TextInfo.ToTitleCase(value);
        }
    }
}
