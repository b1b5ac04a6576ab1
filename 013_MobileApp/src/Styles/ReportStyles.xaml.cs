/*
 * Code-behind for a XAML resource dictionary whose markup is compiled at build time.
 */
namespace MobileApp.Styles {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ReportStyles : global::Xamarin.Forms.ResourceDictionary {
        
        public ReportStyles() {
            // Loads the resources declared in the markup; without it the dictionary has none.
            this.InitializeComponent();
        }
    }
}
