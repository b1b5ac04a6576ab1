/*
 * Builds a two-line list cell in code: a name label bound to the binding context's Name, above an
 * account label bound to BankAccountNumber through a converter with ConvertToIban set. Fonts and
 * colours are set as dynamic resources, so they follow resource changes at run time.
 */
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace MobileApp.Shared.ViewControls.Transfer.ListItems;

/// <summary>
/// A beneficiary in a list (its binding context): the name over the account number.
/// </summary>
public class BeneficiaryListItemControl : ContentView
{
    public BeneficiaryListItemControl()
    {
        // TailTruncation keeps a long name on a single line and cuts it off with an ellipsis.
        var name = new Label { FontSize = 16, LineBreakMode = LineBreakMode.TailTruncation };
        name.SetBinding(Label.TextProperty, new Binding(nameof(BeneficiaryModel.Name)));
        name.SetDynamicResource(Label.FontFamilyProperty, "Mulish-700");
        name.SetDynamicResource(Label.TextColorProperty, "Neutral-900");

        var account = new Label { FontSize = 14 };
        account.SetBinding(Label.TextProperty, new Binding(nameof(BeneficiaryModel.BankAccountNumber), converter: new DrameLix.Converters.RekeningToStringConverter { ConvertToIban = true }));
        account.SetDynamicResource(Label.FontFamilyProperty, "Mulish-600");
        account.SetDynamicResource(Label.TextColorProperty, "Neutral-700");

        Content = new VerticalStackLayout { Spacing = 2, Children = { name, account } };
    }
}
