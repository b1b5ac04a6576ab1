/*
 * Code-behind for an office search page whose second constructor passes a selection flag to its
 * OfficeSearchViewModel.
 */
using MobileApp.Shared.ViewModels.Communication.Office;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.ApplicationModel;

namespace MobileApp.Shared.Views.Phone.Communication.Office;

/// <summary>
/// OfficeSearchPage
/// </summary>
public partial class OfficeSearchPage : BaseContentPage
{
    #region - Contructor -

    public OfficeSearchPage()
    {
        InitializeComponent();
    }

    public OfficeSearchPage(bool isOfficeSelection)
    {
        InitializeComponent();

        // This runs after InitializeComponent, so any binding context it sets is in place; if the
        // context is null or another type, the flag is ignored.
        if (BindingContext is OfficeSearchViewModel viewModel)
        {
            viewModel.IsOfficeSelection = isOfficeSelection;
        }
    }

    #endregion
}
