/*
 * Constructor of the compiled AppStyles resource dictionary; InitializeComponent loads the
 * resources defined in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppStyles : ResourceDictionary
    {
        public AppStyles()
        {
            InitializeComponent();
        }
    }
}
