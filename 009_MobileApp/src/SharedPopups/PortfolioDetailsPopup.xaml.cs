/*
 * Code-behind for a XAML-defined view, with its markup compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace MobileApp.SharedPopups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PortfolioDetailsPopup
    {
        public PortfolioDetailsPopup()
        {
            // Builds the declared elements; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
