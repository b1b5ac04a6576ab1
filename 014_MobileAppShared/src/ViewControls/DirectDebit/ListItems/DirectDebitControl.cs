using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;

namespace MobileApp.Shared.ViewControls.DirectDebit.ListItems;

/// <summary>
/// A direct debit in a list (its binding context): the creditor over the mandate number.
/// </summary>
public class DirectDebitControl : VerticalStackLayout
{
    public DirectDebitControl()
    {
        Padding = new Thickness(0, 12);
        var creditor = new Label { FontSize = 16, FontAttributes = FontAttributes.Bold };
        creditor.SetBinding(Label.TextProperty, $"{nameof(DirectDebitModel.Creditor)}.{nameof(CreditorModel.Name)}");
        var number = new Label { FontSize = 14 };
        number.SetBinding(Label.TextProperty, nameof(DirectDebitModel.Number));
        Children.Add(creditor);
        Children.Add(number);
    }
}
