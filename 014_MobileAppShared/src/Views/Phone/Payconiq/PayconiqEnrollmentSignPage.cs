/*
 * Code-behind for a MAUI page whose XAML layout is compiled at build time.
 */
namespace MobileApp.Shared.Views.Phone.Payconiq
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class PayconiqEnrollmentSignPage : BaseContentPage
    {
        public PayconiqEnrollmentSignPage()
        {
            // Creates the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
