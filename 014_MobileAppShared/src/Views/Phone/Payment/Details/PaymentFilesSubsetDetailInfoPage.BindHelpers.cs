/*
 * Builds the payment-file subset detail page from its compiled XAML and adds static helpers that
 * take the page's view model and return it, its payment file manager or the manager's selected
 * subset, or set that subset's cost.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Utilities;
using MobileApp.Shared.ViewModels.Payment.Details;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;

namespace MobileApp.Shared.Views.Phone.Payment.Details;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PaymentFilesSubsetDetailInfoPage : BaseContentPage
{
    public PaymentFilesSubsetDetailInfoPage()
    {
        InitializeComponent();
    }

    #region Bind helpers

    private static void SetSelectedSubsetCost(PaymentFilesSubsetDetailInfoViewModel viewModel, PaymentFileCostType? value)
    {
        // Nothing is written if the view model, manager or selected subset is null, or if the
        // subset isn't a PaymentFileSubsetModel; a null value clears Cost.
        if (viewModel?.PaymentFileManager?.SelectedPaymentFileSubset is PaymentFileSubsetModel m)
            m.Cost = value;
    }

    private static object GetViewModel(PaymentFilesSubsetDetailInfoViewModel viewModel)
        => viewModel;

    private static object GetPaymentFileManager(PaymentFilesSubsetDetailInfoViewModel viewModel)
    {
        return viewModel.PaymentFileManager!;
    }

    private static object GetSelectedPaymentFileSubset(PaymentFilesSubsetDetailInfoViewModel viewModel)
    {
        return viewModel.PaymentFileManager.SelectedPaymentFileSubset!;
    }

    #endregion
}
