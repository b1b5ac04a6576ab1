/*
 * Defines a page that loads its markup when built and reads its binding context as a typed view
 * model.
 */
using LocalizationResourceManager.Maui;
using MobileApp.Shared.ViewModels.Payment.Details;

namespace MobileApp.Shared.Views.Phone.Payment.Details;

public partial class PaymentFilesSubsetDetailInfoPage : BaseContentPage
{
    /// <summary>
    /// Returns null when BindingContext is unset or of another type, because the as cast does not
    /// throw.
    /// </summary>
    private PaymentFilesSubsetDetailInfoViewModel PageViewModel => BindingContext as PaymentFilesSubsetDetailInfoViewModel;

    public PaymentFilesSubsetDetailInfoPage()
    {
        InitializeComponent();
    }
}
