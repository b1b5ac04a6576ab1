/*
 * Formats, strips and checks amounts, dates, 12-digit account numbers, IBANs, card numbers, PANs,
 * structured statements, installation numbers and challenges. Most entry points first remove
 * separators with Unformat and then validate. Account-style values go through IsAccountNumber,
 * which requires twelve digits and a mod-97 check pair. IBANs go through IsValidIBAN's chunked
 * mod-97 test, and PANs and installation numbers go through CalcLuhnCD. BBAN and IBAN conversions
 * meet in ConvertBbanToIbanUnchecked and ConvertIbantoBban. Every member is static and no state is
 * shared between calls.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace DrameLix.Util;

public static class UtilFormatting
{
    /// <summary>
    /// Defaults for MaskPan(string): six characters from index 6 become 'X', so 5555700009374806
    /// turns into 555570XXXXXX4806.
    /// </summary>
    private const char C_PANNR_MASK_DEFAULT_CHAR = 'X';
    private const int C_PANNR_MASK_DEFAULT_START = 6;
    private const int C_PANNR_MASK_DEFAULT_LENGTH = 6;

    /// <summary>
    /// Chooses the pattern used by FormatDate; all three put day, month and year in that order,
    /// separated by slashes.
    /// </summary>
    public enum DateTimeFormat
    {
        DdMMyyyy,
        DdMMyyyyHhmm,
        DdMMyyyyHhmmss
    };

    /// <summary>
    /// C_LANG_DEFAULT is an alias of the Dutch (Belgium) culture name.
    /// </summary>
    public const string C_LANG_NL = "nl-BE";
    public const string C_LANG_EN = "en-US";
    public const string C_LANG_FR = "fr-BE";
    public const string C_LANG_DE = "de-DE";
    public const string C_LANG_DEFAULT = C_LANG_NL;

    /// <summary>
    /// CreateSelvezoCulture applies these separators to number, currency and percent formats alike.
    /// </summary>
    public const string DEFAULT_NUMBER_DECIMAL_SEPARATOR = ",";
    public const string DEFAULT_NUMBER_GROUP_SEPARATOR = ".";

    public static CultureInfo CreateSelvezoCulture()
    {
        CultureInfo cultureInfo = new CultureInfo(C_LANG_NL);
        // Cloning gives an independent format object to edit; assigning it back afterwards makes
        // the culture use the comma-decimal, dot-grouping separators.
        NumberFormatInfo nfi = (NumberFormatInfo)cultureInfo.NumberFormat.Clone();
        nfi.CurrencyDecimalSeparator = DEFAULT_NUMBER_DECIMAL_SEPARATOR;
        nfi.CurrencyGroupSeparator = DEFAULT_NUMBER_GROUP_SEPARATOR;
        nfi.NumberDecimalSeparator = DEFAULT_NUMBER_DECIMAL_SEPARATOR;
        nfi.NumberGroupSeparator = DEFAULT_NUMBER_GROUP_SEPARATOR;
        nfi.PercentDecimalSeparator = DEFAULT_NUMBER_DECIMAL_SEPARATOR;
        nfi.PercentGroupSeparator = DEFAULT_NUMBER_GROUP_SEPARATOR;
        cultureInfo.NumberFormat = nfi;
        return cultureInfo;
    }

    /// <summary>
    /// Format the amount out of a long to a string
    /// </summary>
    public static string FormatAmountMF(long amount, string currency = "", bool showPlus = false, bool showMinus = true, int decimalCount = 2)
    {
        // Turns integer minor units into a decimal before formatting, e.g. 12345 with decimalCount
        // 2 becomes 123.45m.
        return FormatAmount((decimal)amount / (decimal)Math.Pow(10, decimalCount), currency, showPlus, showMinus, decimalCount);
    }

    /// <summary>
    /// Format the amount out of a long to a decimal
    /// </summary>
    public static decimal FormatAmountMFToDecimal(long amount, int decimalCount = 2)
    {
        // The same scaling without formatting: -250 with decimalCount 2 gives -2.5m.
        return (decimal)amount / (decimal)Math.Pow(10, decimalCount);
    }

    /// <summary>
    /// Format the amount out of a long to a string
    /// </summary>
    public static string FormatAmount(decimal amount, string currency = "", bool showPlus = false, bool showMinus = true, int decimalCount = 2)
    {
        // A non-empty currency code gets a trailing space so it stays apart from the number; an
        // empty one adds nothing.
        string cur = currency == string.Empty ? currency : currency + " ";
        // The "C" format is used with a blank currency symbol, so only the nl-BE grouping, decimal
        // and sign layout remain. When showMinus is false, the negative sign is cleared so
        // negative amounts print unsigned.
        NumberFormatInfo nfi = (new CultureInfo(C_LANG_NL).NumberFormat.Clone() as NumberFormatInfo)!;
        nfi.CurrencySymbol = string.Empty;
        nfi.NegativeSign = showMinus ? nfi.NegativeSign : string.Empty;
        string plus = string.Empty;
        // The plus sign is only added for zero or positive amounts, so it never appears next to a
        // minus.
        if (showPlus && amount >= 0)
        {
            plus = nfi.PositiveSign;
        }

        // Trim removes spacing left where the blank symbol would sit, e.g. 1234.5m with defaults
        // gives "1.234,50".
        return cur + plus + amount.ToString($"C{decimalCount}", nfi).Trim();
    }


    /// <summary>
    /// Uses the invariant culture so the separators stay '/' and ':' whatever the device culture
    /// is; an enum value outside the three cases throws.
    /// </summary>
    public static string FormatDate(DateTime date, DateTimeFormat format)
    {
        return format switch
        {
            DateTimeFormat.DdMMyyyy => date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
            DateTimeFormat.DdMMyyyyHhmm => date.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture),
            DateTimeFormat.DdMMyyyyHhmmss => date.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
            _ => throw new Exception($"DateTimeFormat {format} niet ondersteund.")
        };
    }

    /// <summary>
    /// Displays a subscription number with the account-number layout and falls back to the raw
    /// input if formatting throws.
    /// </summary>
    public static string FormatSubscriptionNumber(string subscription)
    {
        if (string.IsNullOrEmpty(subscription))
        {
            return string.Empty;
        }

        try
        {
            return FormatAccountNumber(subscription);
        }
        catch
        {
            return subscription;
        }
    }

    /// <summary>
    /// Accepts the stripped value only if it passes the 12-digit account check; a failed check and
    /// an exception during the check both end in the same exception.
    /// </summary>
    public static string UnformatSubscriptionNumber(string subscription)
    {
        if (string.IsNullOrEmpty(subscription))
        {
            return string.Empty;
        }

        try
        {
            subscription = Unformat(subscription);

            if (IsAccountNumber(subscription))
            {
                return subscription;
            }
        }
        catch
        {
            //no implementation
        }

        throw new Exception("Ongeldig abonnementnummer");
    }

    public static bool IsSubscriptionNumber(string subscription)
    {
        if (string.IsNullOrEmpty(subscription))
        {
            return false;
        }

        subscription = Unformat(subscription);

        // The && order lets TestNumeric reject non-digits before HasValidCheckDigit parses the
        // text as numbers.
        return subscription.Length == 12 && TestNumeric(subscription) && HasValidCheckDigit(subscription);
    }

    /// <summary>
    /// Strips separators, then reuses the throwing verifier and turns any exception into false.
    /// </summary>
    public static bool IsValidInstallationNumber(string installationNumber)
    {
        if (string.IsNullOrEmpty(installationNumber))
        {
            return false;
        }

        installationNumber = Unformat(installationNumber);

        try
        {
            VerifyValidMobileInstallationNumber(installationNumber);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// This method is used to format a pan for readability.
    /// e.g. 5555700009374806 becomes 5555 7000 0937 4806
    /// Since 2019, as a consequence of a PCI requirement (from 6 numbers tot 4 first numbers), 5555 7000 0937 48066 may also appear.
    /// It is also recommended that PAN numbers should be masked with "XXXXXX" for readability.
    /// e.g. 5555700009374806 becomes 5555 7XXX XXXX 4806
    /// </summary>
    public static string FormatPAN(string pan)
    {
        // Only spaces are removed here; an input that is empty after that yields an empty string,
        // while a null input throws on Replace.
        string unformatedPan = pan.Replace(" ", "");
        if (unformatedPan == string.Empty)
        {
            return string.Empty;
        }

        int panNumberLength = unformatedPan.Length;
        // Only the length gates formatting; digits and the check digit are not tested here.
        if (panNumberLength != 16 && panNumberLength != 17)
        {
            throw new Exception("Het PAN-nummer is niet 16 of 17 cijfers lang: " + unformatedPan);
        }

        // Builds four groups of four; a 17th digit becomes a fifth group, so 55557000093748066
        // gives "5555 7000 0937 4806 6".
        string formattedPan = $"{unformatedPan.Substring(0, 4)} {unformatedPan.Substring(4, 4)} {unformatedPan.Substring(8, 4)} {unformatedPan.Substring(12, 4)}";
        if (panNumberLength > 16)
        {
            formattedPan += " " + unformatedPan.Substring(16);
        }

        return formattedPan;
    }

    public static string UnformatPAN(string pan)
    {
        return Unformat(pan);
    }

    public static string FormatCardNumber(string cardNumber)
    {
        if (string.IsNullOrEmpty(cardNumber))
        {
            return string.Empty;
        }

        string cleanCardNumber = Unformat(cardNumber);

        if (!ValidCardNr(cleanCardNumber))
        {
            throw new Exception("Ongeldig cardNumber");
        }

        // Lays the 16 digits out as 3-7-2 with dashes, then a space and the last 4, e.g.
        // "abc-defghij-kl mnop".
        return $"{cleanCardNumber.Substring(0, 3)}-{cleanCardNumber.Substring(3, 7)}-{cleanCardNumber.Substring(10, 2)} {cleanCardNumber.Substring(12, 4)}";
    }

    public static string UnformatCardNumber(string cardNumber)
    {
        return Unformat(cardNumber);
    }

    /// <summary>
    /// A card number is 16 digits whose first 12 form a valid account number and whose last digit
    /// equals the first 15 digits modulo 7, with a remainder of 0 mapped to 7.
    /// </summary>
    public static bool ValidCardNr(string cardNr)
    {
        string cleanedCardNr = Unformat(cardNr);
        if (cleanedCardNr.Length != 16)
        {
            return false;
        }

        if (!IsAccountNumber(cleanedCardNr.Substring(0, 12)))
        {
            return false;
        }

        string cd7 = CalcCheckDigit7(cleanedCardNr.Substring(0, 15));
        return cleanedCardNr[15].ToString().Equals(cd7);
    }

    /// <summary>
    /// Masks the PAN nr for readability. Masks the 6 middle digits of the PAN number
    /// </summary>
    public static string MaskPan(string pan)
    {
        return MaskPan(pan, C_PANNR_MASK_DEFAULT_CHAR, C_PANNR_MASK_DEFAULT_START, C_PANNR_MASK_DEFAULT_LENGTH);
    }


    /// <summary>
    /// Masks the PAN nr for readability
    /// </summary>
    public static string MaskPan(string pan, char maskChar, int startIndex, int length)
    {
        // Requires startIndex + length to be at most pan.Length, otherwise Substring throws; the
        // result keeps the input length.
        string start = pan.Substring(0, startIndex);
        string end = pan.Substring(startIndex + length);
        string mid = new string(maskChar, length);
        return start + mid + end;
    }

    public static bool IsValidpan(string pan)
    {
        try
        {
            VerifyValidPan(pan);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Unlike FormatPAN, this method removes no separators, so the pan must already be 16 or 17
    /// plain ASCII digits ending in their Luhn check digit.
    /// </summary>
    public static void VerifyValidPan(string pan)
    {
        if (string.IsNullOrEmpty(pan))
        {
            throw new Exception("pan is null of leeg");
        }

        if (pan.Length != 16 && pan.Length != 17)
        {
            throw new Exception($"Length van het PanNr ({pan}) is onjuist ({pan.Length})");
        }

        if (pan.Any(t => t < '0' || t > '9'))
        {
            throw new Exception($"Het PanNr ({pan}) bevat niet-numerieke tekens ({pan})");
        }

        // The check digit is computed over every digit except the last and compared as a
        // one-character string.
        string luhncd = CalcLuhnCD(pan.Substring(0, pan.Length - 1));

        if (luhncd != pan[pan.Length - 1].ToString())
        {
            throw new Exception($"Luhn CheckDigit van PanNr ({pan}) is onjuist: {luhncd} >< {pan[pan.Length - 1]}");
        }
    }


    /// <summary>
    /// The length and digit tests come first, so HasValidCheckDigit only ever parses twelve digits.
    /// </summary>
    public static bool IsAccountNumber(string accountNumber)
    {
        return accountNumber.Length == 12 && TestNumeric(accountNumber) && HasValidCheckDigit(accountNumber);
    }

    /// <summary>
    /// Takes either a valid IBAN starting with uppercase "BE" or a raw BBAN. The value is reduced
    /// to a BBAN, which must pass the account check and start with "89".
    /// </summary>
    public static bool IsSelvezoAccountNumber(string accountNumber)
    {
        string bban = IsBelgianIBAN(accountNumber) ? ConvertIbantoBban(UnformatIBAN(accountNumber)) : accountNumber;
        return IsAccountNumber(bban) && bban.Substring(0, 2) == "89";
    }

    public static bool IsIBAN(string accountNumber)
    {
        return IsValidIBAN(accountNumber);
    }

    public static bool IsBelgianIBAN(string iban)
    {
        return IsValidIBAN(iban) && iban.Substring(0, 2) == "BE";
    }


    /// <summary>
    /// Shows account numbers in IBAN-style groups of four without the "IBAN" prefix; on any
    /// exception the input comes back unchanged.
    /// </summary>
    public static string FormatAccountNumber(string accountNumber)
    {
        if (string.IsNullOrWhiteSpace(accountNumber))
        {
            return string.Empty;
        }

        try
        {
            // ietsje minder lelijk dan BBAN-formattering
            return FormatIBAN(accountNumber, false);
        }
        catch
        {
            return accountNumber;
        }
    }

    /// <summary>
    /// Only dashes are removed; spaces and other separators remain.
    /// </summary>
    public static string UnformatAccountNumber(string accountNumber)
    {
        return accountNumber.Replace("-", string.Empty);
    }

    /// <summary>
    /// Upper-cases the value first so that a lowercase "iban" prefix is removed too, along with
    /// spaces, dashes, dots and slashes.
    /// </summary>
    public static string UnformatIBAN(string iban)
    {
        if (string.IsNullOrEmpty(iban))
        {
            return string.Empty;
        }

        return iban.ToUpper()
            .Replace(" ", "")
            .Replace("-", "")
            .Replace(".", "")
            .Replace("/", "")
            .Replace("IBAN", string.Empty);
    }

    public static bool IsValidIBAN(string iban)
    {
        if (string.IsNullOrEmpty(iban))
        {
            return false;
        }

        try
        {
            // Only spaces and the word IBAN are removed, so any other separator reaches the
            // character loop and makes the result false.
            string cleaned_iban = iban.Trim().ToUpper();
            cleaned_iban = cleaned_iban.Replace(" ", string.Empty);
            cleaned_iban = cleaned_iban.Replace("IBAN", string.Empty);

            int iIBANLength = cleaned_iban.Length;
            // After cleaning, the length must be between 7 and 34 characters.
            if (iIBANLength < 7 || iIBANLength > 34)
            {
                return false;
            }

            // The country code must be two letters; the two check digits are not tested here but
            // through the mod-97 result.
            if (cleaned_iban[0] < 'A' || cleaned_iban[0] > 'Z' || cleaned_iban[1] < 'A' || cleaned_iban[1] > 'Z')
            {
                return false;
            }

            // Moves the country code and check digits to the end, as the ISO 13616 mod-97 check
            // requires.
            cleaned_iban = cleaned_iban.Substring(4, iIBANLength - 4) + cleaned_iban.Substring(0, 4);

            string iban_string = string.Empty;

            for (int i = 0; i < iIBANLength; i++)
            {
                char c = cleaned_iban[i];
                if (c >= '0' && c <= '9')
                {
                    iban_string += cleaned_iban[i];
                }
                else if (c >= 'A' && c <= 'Z')
                {
                    // Letters become two-digit numbers because 'A' is 65 and 65 - 55 = 10, up to Z
                    // = 35; "BE" therefore becomes "1114".
                    iban_string += (c - 55).ToString();
                }
                else
                {
                    return false;
                }
            }

            cleaned_iban = iban_string;
            iIBANLength = cleaned_iban.Length;

            // Reduces the long digit string mod 97 in chunks of up to nine digits, which always
            // fit in an int. Each remainder, at most two digits, is put in front of the rest
            // before the next chunk. The IBAN is valid when the last remainder is 1.
            int remainder = 0;
            while (cleaned_iban != string.Empty)
            {
                int chunk;
                if (iIBANLength > 9)
                {
                    chunk = Convert.ToInt32(cleaned_iban.Substring(0, 9));
                    cleaned_iban = cleaned_iban.Substring(9, iIBANLength - 9);
                }
                else
                {
                    chunk = Convert.ToInt32(cleaned_iban);
                    cleaned_iban = string.Empty;
                }

                remainder = chunk % 97;
                if (!string.IsNullOrEmpty(cleaned_iban))
                {
                    cleaned_iban = remainder.ToString() + cleaned_iban;
                }

                iIBANLength = cleaned_iban.Length;
            }

            return remainder == 1;
        }
        catch
        {
            // Conversion failures and any other exception count as invalid.
            return false;
        }
    }


    /// <summary>
    /// BBAN bevat geen checkcijfers, dus het aan de buitenkant doorgeven als geldige BBAN is af te raden.
    /// Gebruik de gecheckte versie 'ConvertBbanToIban' als de BBAN niet van 'buiten' komt.
    /// </summary>
    /// <param name="bban">BBAN - geldig zonder controles</param>
    /// <returns>IBAN - geldig zonder controles</returns>
    public static string ConvertBbanToIbanUnchecked(string bban)
    {
        // Appends "1114" (B = 11, E = 14 as in IsValidIBAN) and "00" check digits, takes mod 97,
        // and uses 98 minus the remainder as two-digit check digits. Twelve BBAN digits plus six
        // gives 18 digits, which fits in a long.
        long CC = Convert.ToInt64(bban + "111400") % 97;
        CC = 98 - CC;
        return $"BE{CC:D2}{bban}";
    }

    public static string ConvertBbanToIban(string bban)
    {
        if (!IsAccountNumber(bban))
        {
            throw new Exception("Ongeldige BBAN : " + bban);
        }

        return ConvertBbanToIbanUnchecked(bban);
    }

    public static string ConvertSelvezoBbanToIban(string bban)
    {
        if (!IsSelvezoAccountNumber(bban))
        {
            throw new Exception("Ongeldige BBAN : " + bban);
        }

        return ConvertBbanToIbanUnchecked(bban);
    }

    public static string ConvertIbantoBban(string iban)
    {
        if (!IsValidIBAN(iban))
        {
            throw new Exception("Ongeldige IBAN : " + iban);
        }

        // The country test runs on the raw input, so a valid IBAN written in lowercase is rejected
        // here.
        if (iban.Substring(0, 2) != "BE")
        {
            throw new Exception("Geen belgische IBAN : " + iban);
        }

        // The length is taken from the raw input, so a Belgian IBAN containing spaces fails even
        // though IsValidIBAN accepted it.
        if (iban.Length != 16)
        {
            throw new Exception("Lengte IBAN moet 16 zijn: " + iban);
        }

        // The BBAN is the 12 characters after the country code and check digits.
        string bban = iban.Substring(4, 12);

        if (!IsAccountNumber(bban))
        {
            throw new Exception("Ongeldige BBAN : " + bban);
        }

        return bban;
    }

    /// <summary>
    /// Adds spaces every 4 characters in the IBAN for readability.
    /// </summary>
    /// <param name="iban">The ugly IBAN.</param>
    /// <param name="showIban">The return of "IBAN" as first word in the string</param>
    /// <returns>NOT ugly IBAN</returns>
    public static string FormatIBAN(string iban, bool showIban = true)
    {
        // Whitespace is removed first. The loop runs while i <= Length, so for a length that is a
        // multiple of four the last pass adds an empty group, which the final Trim drops. A
        // 16-character IBAN yields four groups, prefixed with "IBAN " when showIban is true.
        var iban2 = new string(iban.Where(c => !char.IsWhiteSpace(c)).ToArray());

        string result = showIban ? "IBAN " : "";
        for (int i = 0; i <= iban2.Trim().Length; i += 4)
        {
            int l = Math.Min(4, iban2.Length - i);
            result += iban2.Substring(i, l) + " ";
        }

        result = result.Trim().ToUpper();
        return result;
    }

    public static string ConvertAnyAccountNumberFormatToBban(string accountNumber)
    {
        if (string.IsNullOrWhiteSpace(accountNumber))
        {
            throw new ArgumentException("accountNumber mag niet null of leeg zijn.");
        }

        // After the separators are removed, an IBAN is reduced to its BBAN; a non-Belgian IBAN
        // throws a plain Exception from ConvertIbantoBban rather than a FormatException.
        string result = Unformat(accountNumber).Trim();

        if (IsIBAN(result))
        {
            result = ConvertIbantoBban(result);
        }

        if (!IsAccountNumber(result))
        {
            throw new FormatException("accountNumber [" + result + "] is geen geldige BBAN.");
        }

        return result;
    }

    public static string ConvertAnyAccountNumberFormatToIban(string accountNumber)
    {
        if (string.IsNullOrEmpty(accountNumber))
        {
            throw new ArgumentException("accountNumber mag niet null of leeg zijn.");
        }

        string result = Unformat(accountNumber).Trim();

        // A valid BBAN is converted without a second check; any other input, including a foreign
        // IBAN, must pass the IBAN test unchanged.
        if (IsAccountNumber(result))
        {
            result = ConvertBbanToIbanUnchecked(result);
        }

        if (!IsIBAN(result))
        {
            throw new FormatException("accountNumber [" + result + "] is geen geldige IBAN.");
        }

        return result;
    }

    /// <summary>
    /// A structured statement is valid when its stripped form passes the same 12-digit mod-97 test
    /// as an account number.
    /// </summary>
    public static bool IsOGM(string statement)
    {
        return !string.IsNullOrWhiteSpace(statement) && IsAccountNumber(Unformat(statement));
    }

    public static string FormatOGM(string statement)
    {
        if (string.IsNullOrWhiteSpace(statement))
        {
            return string.Empty;
        }

        string regelgestructureerd = Unformat(statement);
        // Only the length is checked before formatting, e.g. "123456789002" gives
        // "+++123/4567/89002+++"; any other length returns the input as it came.
        if (regelgestructureerd.Length != 12)
        {
            return statement;
        }

        return $"+++{regelgestructureerd.Substring(0, 3)}/{regelgestructureerd.Substring(3, 4)}/{regelgestructureerd.Substring(7, 5)}+++";
    }

    public static string Unformat(string formatted)
    {
        // Removes space, dot, dash, slash, plus and asterisk; a null input throws.
        return formatted.Replace(" ", "").Replace(".", "").Replace("-", "").Replace("/", "").Replace("+", "").Replace("*", "");
    }

    public static string CalcLuhnCD(string input)
    {
        // Index d holds the digit sum of 2d, e.g. 7 gives 14, which sums to 5.
        int[] doubles = new int[] { 0, 2, 4, 6, 8, 1, 3, 5, 7, 9 };
        int sum = 0;
        for (int i = input.Length - 1; i >= 0; i--)
        {
            // The rightmost input digit is doubled, because the check digit will sit to its right.
            if ((input.Length - i) % 2 == 0)
            {
                //even positie van rechts
                sum += int.Parse(input[i].ToString());
            }
            else
            {
                int doubleNumber = int.Parse(input[i].ToString());
                sum += doubles[doubleNumber];
            }
        }

        if (sum % 10 == 0)
        {
            return "0";
        }

        // The check digit is the distance to the next multiple of ten. For "7992739871" the sum is
        // 67, so cd = 70 - 67 = 3.
        int cd = ((sum / 10) + 1) * 10 - sum;

        return cd.ToString();
    }

    public static string CalcCheckDigit7(string input)
    {
        return CalcCheckDigit7(long.Parse(input)).ToString();
    }

    /// <summary>
    /// The remainder mod 7 is returned as is, with 0 mapped to 7, so the result is always from 1 to
    /// 7.
    /// </summary>
    public static int CalcCheckDigit7(long number)
    {
        int cd = (int)(number % 7);
        if (cd != 0)
        {
            return cd;
        }

        return 7;
    }

    public static bool TestNumeric(string input)
    {
        // The * quantifier also lets the empty string pass, so callers check the length
        // separately.
        return Regex.IsMatch(input, @"^[\d]*$");
    }

    /// <summary>
    /// The first ten digits mod 97 must equal the last two digits, with remainder 0 written as 97.
    /// For "123456789002", 1234567890 % 97 = 2, which matches "02". Input shorter than 12
    /// characters or containing non-digits makes the parse calls throw.
    /// </summary>
    public static bool HasValidCheckDigit(string input)
    {
        long numberpart = long.Parse(input.Substring(0, 10));
        int cd = int.Parse(input.Substring(10, 2));

        if (numberpart % 97 != 0)
        {
            if (numberpart % 97 == cd)
            {
                return true;
            }
        }
        else if (cd == 97)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Requires exactly 11 ASCII digits whose last digit is the Luhn check digit of the first ten;
    /// the method throws instead of returning a flag.
    /// </summary>
    public static void VerifyValidMobileInstallationNumber(string mobileInstallNumberWithCd)
    {
        if (mobileInstallNumberWithCd.Length != 11)
        {
            throw new Exception($"Lengte van het MobileInstallationNumber ({mobileInstallNumberWithCd}) is onjuist ({mobileInstallNumberWithCd.Length})");
        }

        if (mobileInstallNumberWithCd.Any(x => x < '0' || x > '9'))
        {
            throw new Exception($"Het MobileInstallationNumber ({mobileInstallNumberWithCd}) bevat niet-numerieke tekens ({mobileInstallNumberWithCd})");
        }

        string luhncd = CalcLuhnCD(mobileInstallNumberWithCd.Substring(0, mobileInstallNumberWithCd.Length - 1));
        if (luhncd != mobileInstallNumberWithCd[mobileInstallNumberWithCd.Length - 1].ToString())
        {
            throw new Exception($"Luhn CheckDigit van MobileInstallationNumber ({mobileInstallNumberWithCd}) is onjuist: {luhncd} >< {mobileInstallNumberWithCd[mobileInstallNumberWithCd.Length - 1]}");
        }
    }

    public static string FirstCharToUpper(string input)
    {
        // Upper-cases only the first character using the current culture; null or empty input is
        // returned as it came.
        return !string.IsNullOrEmpty(input) ? string.Concat(input.First().ToString().ToUpper(), input.Substring(1)) : input;
    }

    /// <summary>
    /// Splitst de challenge in groepjes van 4 tekens, gescheiden door een spatie.
    /// </summary>
    public static string FormatChallenge(string challenge)
    {
        if (string.IsNullOrEmpty(challenge))
        {
            return challenge;
        }

        // Because "." does not match a newline, groups run up to four characters and break at line
        // ends; "ABCDEFGHIJ" becomes "ABCD EFGH IJ".
        var parts = Regex.Matches(challenge, ".{1,4}").Cast<Match>().Select(m => m.Value).ToArray();
        return string.Join(" ", parts);
    }
}
