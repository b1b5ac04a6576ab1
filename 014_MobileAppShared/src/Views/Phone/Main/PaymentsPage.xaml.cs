/*
 * Partial page deriving from BaseContentPage; its constructor only loads the layout declared in
 * its paired XAML.
 */
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Common.BottomSheet;
using MobileApp.Shared.ViewModels.Main;

namespace MobileApp.Shared.Views.Phone.Main;

public partial class PaymentsPage : BaseContentPage
{
    
    public PaymentsPage()
    {
        // Creates the XAML-declared controls; without this call the page has no content.
        InitializeComponent();
    }
}
