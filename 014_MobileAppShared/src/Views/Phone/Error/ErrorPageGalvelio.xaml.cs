/*
 * Error page whose constructor loads its markup, then gives AccessibilityOrder the page's named
 * controls in a fixed order.
 */
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.Error;

namespace MobileApp.Shared.Views.Phone.Error;

public partial class ErrorPageGalvelio : BaseContentPage
{

	public ErrorPageGalvelio()
	{
		// Must come first, since the list below reads the named controls this call creates.
		InitializeComponent();
		AccessibilityOrder.ViewOrder = new List<View>
        {
            Header,
            Message,
            Restart,
            Retry,
            Cancel,
            Unknown,
            VisitWebsite,
            ViewStatus
        };
	}
}
