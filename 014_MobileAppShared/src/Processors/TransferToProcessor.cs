using DrameLix.Util;

namespace MobileApp.Shared.Processors;

/// <summary>
/// Checks the receiver's account of a transfer: an IBAN (mod-97 and its country's length) or a
/// Belgian account number (BBAN, 12 digits with a mod-97 check), which becomes a Belgian IBAN.
/// </summary>
public class TransferToProcessor : ITransferToProcessor
{
    /// <summary>
    /// The countries of the SEPA zone with the length of their IBANs.
    /// </summary>
    private static readonly Dictionary<string, int> SepaIbanLengths = new()
    {
        ["AD"] = 24, ["AT"] = 20, ["BE"] = 16, ["BG"] = 22, ["CH"] = 21, ["CY"] = 28, ["CZ"] = 24, ["DE"] = 22,
        ["DK"] = 18, ["EE"] = 20, ["ES"] = 24, ["FI"] = 18, ["FR"] = 27, ["GB"] = 22, ["GI"] = 23, ["GR"] = 27,
        ["HR"] = 21, ["HU"] = 28, ["IE"] = 22, ["IS"] = 26, ["IT"] = 27, ["LI"] = 21, ["LT"] = 20, ["LU"] = 20,
        ["LV"] = 21, ["MC"] = 27, ["MT"] = 31, ["NL"] = 18, ["NO"] = 15, ["PL"] = 28, ["PT"] = 25, ["RO"] = 24,
        ["SE"] = 24, ["SI"] = 19, ["SK"] = 24, ["SM"] = 27, ["VA"] = 22
    };

    public bool IsSepaIban(string account)
    {
        return !string.IsNullOrEmpty(GetSepaIso(account));
    }

    public string GetSepaIso(string account)
    {
        var iban = ToIban(account);
        if (iban == null)
        {
            return string.Empty;
        }

        var country = iban.Substring(0, 2);
        return SepaIbanLengths.TryGetValue(country, out var length) && length == iban.Length ? country : string.Empty;
    }

    public (bool isValid, string formattedIban) ValidateIban(string iban)
    {
        var cleaned = UtilFormatting.UnformatIBAN(iban);
        var isValid = UtilFormatting.IsValidIBAN(cleaned)
                      && (!SepaIbanLengths.TryGetValue(cleaned.Substring(0, 2), out var length) || length == cleaned.Length);

        return (isValid, isValid ? UtilFormatting.FormatIBAN(cleaned, false) : iban);
    }

    public (bool isValid, string formattedIban) ValidateAndConvertBban(string bban)
    {
        var cleaned = string.IsNullOrWhiteSpace(bban) ? string.Empty : UtilFormatting.Unformat(bban.Trim());
        var isValid = UtilFormatting.IsAccountNumber(cleaned);

        return (isValid, isValid ? UtilFormatting.FormatIBAN(UtilFormatting.ConvertBbanToIbanUnchecked(cleaned), false) : bban);
    }

    /// <summary>
    /// The IBAN of an IBAN or Belgian account number in any notation, or null when it is neither.
    /// </summary>
    private static string ToIban(string account)
    {
        if (string.IsNullOrWhiteSpace(account))
        {
            return null;
        }

        try
        {
            return UtilFormatting.ConvertAnyAccountNumberFormatToIban(UtilFormatting.UnformatIBAN(account));
        }
        catch (Exception)
        {
            return null;
        }
    }
}
