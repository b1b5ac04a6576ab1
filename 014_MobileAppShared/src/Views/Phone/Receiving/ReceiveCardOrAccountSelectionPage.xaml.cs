/*
 * Phone page built on BaseContentPage; its constructor only loads the XAML-declared layout.
 */
using MobileApp.Shared.ViewModels.Receiving;

namespace MobileApp.Shared.Views.Phone.Receiving;

public partial class ReceiveCardOrAccountSelectionPage : BaseContentPage
{
    public ReceiveCardOrAccountSelectionPage()
    {
        // Creates the XAML elements; they are unavailable to code until this runs.
        InitializeComponent();
    }
}
