using System.Globalization;
using MobileApp.Shared.Localization;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.Converters.Cards;

/// <summary>
/// A card number with all but its last four digits hidden.
/// </summary>
public class CardNumberMaskConverter : IValueConverter
{
    public static string Mask(string pan)
    {
        var digits = new string((pan ?? string.Empty).Where(char.IsLetterOrDigit).ToArray());
        return digits.Length <= 4 ? digits : "**** " + digits[^4..];
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
        Mask(value switch { CardInfoModel card => card.Pan, _ => value as string });

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// The kind of a card: a debit or a credit card.
/// </summary>
public class CardTypeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is CardType type ? ((int)type >= 200 ? AppResources.cards_credit_card : AppResources.cards_debet_card) : null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// A card or account number in groups of four characters.
/// </summary>
public class KaartPanToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var digits = new string((value as string ?? string.Empty).Where(char.IsLetterOrDigit).ToArray());
        return string.Join(" ", Enumerable.Range(0, (digits.Length + 3) / 4).Select(group => digits.Substring(group * 4, Math.Min(4, digits.Length - group * 4))));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// An office's address on two lines: street, number and box, then postal code and city.
/// </summary>
public class OfficeAddressConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var contact = (value as ZalriFen.Frontend.Shared.Modules.Contact.Models.OfficeInfoModel)?.ContactInfo;
        if (contact == null)
        {
            return null;
        }

        var street = string.Join(" ", new[] { contact.Street, contact.StreetNumber, contact.Bus }.Where(part => !string.IsNullOrWhiteSpace(part)));
        return $"{street}\n{contact.ZipCode} {contact.City}".Trim();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
