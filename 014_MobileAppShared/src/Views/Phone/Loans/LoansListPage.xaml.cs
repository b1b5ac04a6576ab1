/*
 * Code-behind for a phone page built on BaseContentPage, with its XAML compiled at build time.
 */
namespace MobileApp.Shared.Views.Phone.Loans {
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class LoansListPage : global::MobileApp.Shared.Views.BaseContentPage {
        public LoansListPage() {
            // Creates the controls declared in the page's XAML; without this call that content is
            // never built.
            InitializeComponent();
        }
    }
}
