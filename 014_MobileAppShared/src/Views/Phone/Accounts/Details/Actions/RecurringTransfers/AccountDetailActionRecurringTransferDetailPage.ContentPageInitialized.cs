using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.RecurringTransfers;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers;

/// <summary>
/// The AccountDetailAction RecurringTransfer Detail page class
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountDetailActionRecurringTransferDetailPage : BaseContentPage
{
    #region Private Routed Functions

    /// <summary>
    /// Executes when the Account Detail Action Recurring Transfer Detail page is initialized
    /// </summary>
    private void ContentPage_Initialized(object sender, EventArgs e)
    {
        ((AccountDetailActionRecurringTransferDetailViewModel)BindingContext)!.EndDateText = XmlResourceManager.GetString(
            "LabelForNoEndDate");
        ((AccountDetailActionRecurringTransferDetailViewModel)BindingContext)!.PropertyChanged +=
            AccountDetailActionRecurringTransferDetailViewModelOnPropertyChanged;
    }
    #endregion
}
