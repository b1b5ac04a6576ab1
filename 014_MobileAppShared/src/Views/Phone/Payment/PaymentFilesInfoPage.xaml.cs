/*
 * Code-behind for a page whose XAML is compiled at build time and loaded by its constructor.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Payment;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PaymentFilesInfoPage : BaseContentPage
{
    public PaymentFilesInfoPage()
    {
        InitializeComponent();
    }
}
