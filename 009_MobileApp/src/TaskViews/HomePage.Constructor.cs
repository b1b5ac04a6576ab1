/*
 * Constructs the home page and loads its layout, which is compiled from XAML at build time.
 */
using MobileApp.TaskViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            // Named XAML elements stay null until this call has run.
            InitializeComponent();
        }
    }
}
