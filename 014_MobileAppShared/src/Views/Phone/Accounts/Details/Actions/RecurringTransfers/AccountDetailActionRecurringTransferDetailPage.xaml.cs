/*
 * Builds the recurring-transfer detail page in code. Bound labels show dates in short format, the
 * pause dates and payee check appear only when their bound flags are true, and edit, pause and
 * delete buttons run view-model commands.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.RecurringTransfers;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountDetailActionRecurringTransferDetailPage : BaseContentPage
{
    public AccountDetailActionRecurringTransferDetailPage()
    {
        // The page has no title, tab-bar setting or content until this call builds them.
        InitializeComponent();
    }

    /// <summary>
    /// The order's details (the bindings of AccountDetailActionRecurringTransferDetailPage.Bindings.cs), the check of the payee's name, and its actions.
    /// </summary>
    private void InitializeComponent()
    {
        Shell.SetTabBarIsVisible(this, false);
        SetBinding(TitleProperty, new LocalizationResourceManager.Maui.TranslateExtension { Text = "account_detail_action_recurring_transfer_detail_page_title" }.ProvideValue(null));
        Label Bound(BindingBase binding, string format = null)
        {
            var label = new Label();
            binding.StringFormat = format;
            label.SetBinding(Label.TextProperty, binding);
            return label;
        }
        var pause = new VerticalStackLayout { Children = { Bound(CancellationStartDateBinding(), "{0:d}"), Bound(CancellationEndDateBinding(), "{0:d}") } };
        pause.SetBinding(IsVisibleProperty, ContainsPauseBinding());
        var verification = new ViewControls.Common.BeneficiaryVerificationControl();
        verification.SetBinding(IsVisibleProperty, VerificationOfPayeeEnabledBinding());
        verification.SetBinding(ViewControls.Common.BeneficiaryVerificationControl.BeneficiaryVerificationProperty, BeneficiaryVerificationBinding());
        verification.SetBinding(ViewControls.Common.BeneficiaryVerificationControl.MoreInfoCommandProperty, BeneficiaryVerificationMoreInfoCommandBinding());
        Button Action(string key, string command)
        {
            var button = new Button();
            button.SetBinding(Button.TextProperty, new LocalizationResourceManager.Maui.TranslateExtension { Text = key }.ProvideValue(null));
            button.SetBinding(Button.CommandProperty, command);
            return button;
        }
        Content = new ScrollView
        {
            Content = new VerticalStackLayout
            {
                Padding = new Thickness(16),
                Spacing = 8,
                Children =
                {
                    new ViewControls.Common.MessageControl(), Bound(CreditAccountNumberBinding()), verification, Bound(StatementBinding()), Bound(StartDateBinding(), "{0:d}"),
                    Bound(FrequencyTypeDescriptionBinding()), Bound(NextExecutionBinding(), "{0:d}"), Bound(EndDateTextBinding()), pause,
                    Action("account_detail_action_recurring_transfer_detail_edit", nameof(AccountDetailActionRecurringTransferDetailViewModel.EditCommand)),
                    Action("account_detail_action_recurring_transfer_detail_pause", nameof(AccountDetailActionRecurringTransferDetailViewModel.PauseCommand)),
                    Action("account_detail_action_recurring_transfer_detail_delete", nameof(AccountDetailActionRecurringTransferDetailViewModel.DeleteCommand))
                }
            }
        };
    }
}
