/*
 * Code-behind for a Xamarin.Forms page whose XAML markup is compiled at build time.
 */
using Domain.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.ConfigurationsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Notifications : ContentPage
    {
        public Notifications()
        {
            // Builds the controls declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}
