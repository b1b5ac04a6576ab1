using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.SubfolderViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubfolderPage : ContentPage
    {
    }
}
