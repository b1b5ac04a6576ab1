/*
 * Sets up the payment-files overview page around its view model: it loads the XAML, applies shared
 * visual settings, binds the page to its ViewModel, gives the search buttons their glyph icons and
 * sets equal column spacing on five data grids.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Behaviors;
using MobileApp.Shared.ViewModels.Payment;
using static MobileApp.Shared.Helpers.ButtonHelper;
using static MobileApp.Shared.Helpers.FontImageSourceHelper;

namespace MobileApp.Shared.Views.Phone.Payment;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PaymentFilesOverviewPage : BaseContentPage
{
    protected PaymentFilesOverviewPage(
        PaymentFilesOverviewViewModel viewModel) : base(viewModel)
    {
        // Must run first, since the named buttons and grids used below are created here.
        InitializeComponent();

        const char searchIcon = '\uE8B6';
        const char arrowNextIcon = '\uE941';

        // set top label responsive behavior
        SetTopLabelResponsiveBehavior(copyTopMainLabel: false);

        // set control (border) stroke
        SetControlStroke();

        // set barcode scanner overlay opacity
        SetBarcodeScannerOverlayOpacity();

        #region binding context & resource register

        BindingContext = ViewModel;

        // buttons' font glyph register
        RegisterFontImageSource(SearchButton, searchIcon);
        RegisterFontImageSource(NextSearchButton, dataIcon: arrowNextIcon, isMirrored: AppSettingsContext.IsMirrored);
        // Reuses the next-arrow glyph with the opposite mirroring flag, so previous always points
        // away from next under either setting.
        RegisterFontImageSource(PreviousSearchButton, dataIcon: arrowNextIcon, isMirrored: !AppSettingsContext.IsMirrored);

        #endregion

        // All five grids get the same spacing of 5, keeping their columns aligned alike.
        PaymentFilesToSignDataGrid.ColumnSpacing = 5;
        PaymentFilesToExecuteDataGrid.ColumnSpacing = 5;
        PaymentFilesWaitingForSignatureDataGrid.ColumnSpacing = 5;
        PaymentFilesFullyToSignDataGrid.ColumnSpacing = 5;
        PaymentFilesPartlyToSignDataGrid.ColumnSpacing = 5;
    }
}
