/*
 * Code-behind for a page whose XAML is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace MobileApp.NotificationsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsListPage
    {
        public NotificationsListPage()
        {
            // Builds the page's XAML elements, so code using them must come after.
            InitializeComponent();
        }
    }
}
