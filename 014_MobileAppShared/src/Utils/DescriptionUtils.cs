using DrameLix.Util;

namespace MobileApp.Shared.Utils;

public static class DescriptionUtils
{
    /// <summary>
    /// The text for one item, or the count formatted into the text for several ("{0} documents").
    /// </summary>
    public static string CountDescription(int count, string one, string multiple)
    {
        return count == 1 ? one : string.Format(multiple ?? string.Empty, count);
    }

    /// <summary>
    /// One amount per currency, largest currency total first, each as "EUR 1.234,56".
    /// </summary>
    public static IEnumerable<string> CurrencyTotals(IEnumerable<KeyValuePair<string, decimal>> amounts)
    {
        return amounts
            .GroupBy(amount => amount.Key ?? string.Empty)
            .Select(group => (Currency: group.Key, Total: group.Sum(amount => amount.Value)))
            .OrderByDescending(total => total.Total)
            .Select(total => UtilFormatting.FormatAmount(total.Total, total.Currency))
            .ToList();
    }
}
