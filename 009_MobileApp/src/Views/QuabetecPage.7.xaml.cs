using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MobileApp.Models;

namespace MobileApp.Views
{
    public partial class QuabetecPage : ContentPage
    {
    }
}
