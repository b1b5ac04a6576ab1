using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MobileApp.Models;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuabetecPage : ContentPage
    {
    }
}
