/*
 * Declares a Xamarin.Forms content page, compiled from XAML, whose code-behind only loads its
 * markup.
 */
using MobileApp.DirectoryViewModels;

using Prism.Ioc;


using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.DirectoryViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectoryInboxPage : ContentPage
    {
        public DirectoryInboxPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
