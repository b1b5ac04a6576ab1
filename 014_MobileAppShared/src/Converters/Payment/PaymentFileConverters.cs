using System.Globalization;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Payment;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;

namespace MobileApp.Shared.Converters.Payment;

/// <summary>
/// The icon of a payment file (or of its row): a file in error, money going out (transfers) or coming in (direct debits).
/// </summary>
public class PaymentFileToIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var file = value is PaymentFileModelListItem item ? item.Item : value as PaymentFileModel;
        if (file == null)
        {
            return null;
        }

        if (file.Status is PaymentFileStatus.ImportError or PaymentFileStatus.ProcessingError)
        {
            return "icon_validation_error";
        }

        return file.Type == PaymentFileType.DirectDebits ? "icon_arrow_down" : "icon_arrow_up";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// The text of a payment file enum value (type, priority, processing type, purpose, costs): the
/// resource named Prefix + the value in lower case.
/// </summary>
public class PaymentFileEnumToTextConverter : IValueConverter
{
    public string Prefix { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is Enum ? AppResources.ResourceManager.GetString(Prefix + value.ToString().ToLowerInvariant(), AppResources.Culture) ?? value.ToString() : null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// An image (a QR code) handed over as its bytes.
/// </summary>
public class ByteArrayToImageSourceConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is byte[] { Length: > 0 } bytes ? ImageSource.FromStream(() => new MemoryStream(bytes)) : null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// An amount written as the app writes amounts ("1.234,50"); WithSymbol puts the euro sign before it.
/// </summary>
public class DecimalToCurrencyStringConverter : IValueConverter
{
    public bool WithSymbol { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var amount = value switch
        {
            decimal number => number,
            double number => (decimal)number,
            _ => (decimal?)null
        };
        return amount == null ? null : DrameLix.Util.UtilFormatting.FormatAmount(amount.Value, WithSymbol ? "€" : "");
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
