/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.PeopleTeamViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeopleTeamList : ContentPage
    {
        public PeopleTeamList()
        {
            // Builds the XAML-defined controls; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
