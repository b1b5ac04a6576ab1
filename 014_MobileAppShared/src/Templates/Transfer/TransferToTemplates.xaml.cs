using System.Globalization;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.Templates.Transfer;

public partial class TransferToTemplates : ResourceDictionary
{
    public TransferToTemplates()
    {
        InitializeComponent();
    }
}

/// <summary>
/// Own accounts with AccountDataTemplate, beneficiaries with BeneficiaryDataTemplate.
/// </summary>
public class TransferToTemplateSelector : DataTemplateSelector
{
    public DataTemplate AccountDataTemplate { get; set; }

    public DataTemplate BeneficiaryDataTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container) => item is BankAccountModel ? AccountDataTemplate : BeneficiaryDataTemplate;
}

/// <summary>
/// The keyboard of an account number input: digits once the country is known to use digits only
/// after its code (Belgium, for example), the full keyboard otherwise.
/// </summary>
public class IsoToKeyboardConverter : IValueConverter
{
    private static readonly HashSet<string> NumericCountries = ["BE", "DE", "AT", "ES", "PT", "FI", "EE", "LT", "SI", "SK", "CZ", "PL", "HU", "DK", "NO", "SE", "HR"];

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is string iso && NumericCountries.Contains(iso) ? Keyboard.Numeric : Keyboard.Default;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
