/*
 * Code-behind page whose constructor only builds its UI from XAML compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Transfer;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TransferSummaryPage : BaseContentPage
{
    public TransferSummaryPage()
    {
        InitializeComponent();
    }
}
