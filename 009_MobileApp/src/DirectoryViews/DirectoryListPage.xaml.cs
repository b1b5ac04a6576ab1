/*
 * Page with no logic of its own; its content comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.DirectoryViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectoryListPage : ContentPage
    {
        public DirectoryListPage()
        {
            // Builds the XAML-defined content, which does not exist before this call.
            InitializeComponent();
        }
    }
}
