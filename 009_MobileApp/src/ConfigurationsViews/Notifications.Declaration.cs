using MobileApp.ConfigurationsViewsViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.ConfigurationsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Notifications : ContentPage
    {
    }
}
