/*
 * Code-behind for a XAML resource dictionary whose markup is compiled ahead of time.
 */
using Xamarin.Forms.Xaml;

namespace MobileApp.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppStyles : Xamarin.Forms.ResourceDictionary
    {
        public AppStyles()
        {
            // Loads the resources declared in the XAML; without this call the dictionary stays
            // empty.
            InitializeComponent();
        }
    }
}
