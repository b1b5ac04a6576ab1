/*
 * Code-behind for a MAUI page. The constructor binds a tapped behavior to a view model taken from
 * the dependency container. On appearing, the page adds semantic descriptions to two layouts.
 * Bottom-sheet overrides name the content to hide and open the deletion confirmation sheet.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewModels.Payment.Details;
using System.Collections.Generic;
using System.Threading.Tasks;
using DrameLix.Extensions;
using DrameLix.Util;

namespace MobileApp.Shared.Views.Phone.Payment.Details;

public partial class PaymentFilesDetailPage : BaseContentPage
{
    public PaymentFilesDetailPage()
    {
        InitializeComponent();
        // Must follow InitializeComponent, which creates subsetTappedBehavior.
        subsetTappedBehavior.BindingContext = DependencyUtils.GetDependency<PaymentFilesDetailViewModel>();
    }

    #region Lifecycle

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Queued on the dispatcher so it runs after OnAppearing returns.
        this.GetDispatcher().Dispatch(() =>
        {
            StackLayout.AddSemanticPropertyDescription();
            Grid.AddSemanticPropertyDescription();
        });
    }

    #endregion

    #region Method: IBottomSheetPage

    protected override IEnumerable<Element> GetElementsToHideBehindBottomSheet()
    {
        // Only ContentContainer is hidden behind a bottom sheet.
        return new[] { ContentContainer };
    }

    protected override async Task OpenConfirmationBottomSheet()
    {
        await BstConfirmDeletion.OpenSheet();
    }

    #endregion
}
