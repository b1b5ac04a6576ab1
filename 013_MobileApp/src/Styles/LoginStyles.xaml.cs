/*
 * Resource dictionary whose entries come from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MobileApp.Styles {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginStyles : ResourceDictionary {
        public LoginStyles() {
            // Loads the XAML-declared entries; without this the dictionary stays empty.
            InitializeComponent();
        }
    }
}
