using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views.ContentViews {
    [XamlCompilationAttribute (XamlCompilationOptions.Compile)]
    public partial class MatchDisplayView : Xamarin.Forms.ContentView {

        public MatchDisplayView() {
            // Builds the compiled XAML tree; its bindings resolve against this view's
            // BindingContext.
            InitializeComponent();
        }
    }
}
