/*
 * Binding converter that shows account numbers as text and parses edited text back. Convert
 * formats a plain number as three groups or, with ConvertToIban, as a formatted IBAN. ConvertBack
 * removes formatting, reduces an IBAN to a BBAN, and returns either form depending on
 * ConvertBackToIban. A failure in either direction returns the input unchanged.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using DrameLix.Util;

namespace DrameLix.Converters
{
    public class RekeningToStringConverter : IValueConverter
    {
        public bool ConvertToIban { get; set; }
        public bool ConvertBackToIban { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is not string accountNumber)
                {
                    return value;
                }

                if (string.IsNullOrWhiteSpace(accountNumber))
                {
                    // Blank input becomes an empty string.
                    return FormatAccountNumber(accountNumber);
                }

                if (ConvertToIban)
                {
                    if (UtilFormatting.IsIBAN(accountNumber))
                    {
                        return UtilFormatting.FormatAccountNumber(accountNumber);
                    }

                    // A number that is not an IBAN is converted from BBAN to IBAN before
                    // formatting.
                    accountNumber = UtilFormatting.ConvertBbanToIban(accountNumber);
                    return UtilFormatting.FormatAccountNumber(accountNumber);
                }

                return FormatAccountNumber(accountNumber);
            }
            catch
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return null;
                }

                string accountNumber = UtilFormatting.Unformat(value.ToString());

                // convert potential iban to bban
                if (UtilFormatting.IsIBAN(accountNumber))
                {
                    accountNumber = UtilFormatting.ConvertIbantoBban(accountNumber);
                }

                if (UtilFormatting.IsIBAN(accountNumber))
                {
                    return ConvertBackToIban ? accountNumber : UtilFormatting.ConvertIbantoBban(accountNumber);
                }

                if (UtilFormatting.IsAccountNumber(accountNumber))
                {
                    return ConvertBackToIban ? UtilFormatting.ConvertBbanToIbanUnchecked(accountNumber) : accountNumber;
                }

                // The throw lands in the catch below, so the binding gets back the value as typed.
                throw new Exception(value + " is geen geldig rekeningnummer");
            }
            catch { return value; }
        }

        private static string FormatAccountNumber(string accountNumber)
        {
            if (string.IsNullOrWhiteSpace(accountNumber))
            {
                return string.Empty;
            }

            accountNumber = UtilFormatting.UnformatAccountNumber(accountNumber);
            // Splits the unformatted number into groups of 3, 7 and 2, so 123456789012 gives
            // 123-4567890-12. Fewer than 12 characters throws, and Convert then returns the input
            // as it was.
            return accountNumber.Substring(0, 3) + "-" + accountNumber.Substring(3, 7) + "-" + accountNumber.Substring(10, 2);
        }
    }
}
