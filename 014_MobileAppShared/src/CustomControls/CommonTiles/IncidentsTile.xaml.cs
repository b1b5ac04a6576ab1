/*
 * A Tile built from compiled XAML whose only customisation is the margin around its image.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls.CommonTiles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidentsTile : Tile
    {
        public IncidentsTile()
        {
            InitializeComponent();
        }

        protected override Thickness ImageMargin
        {
            // Only the left and top margins are set here, so the image keeps no gap on its right
            // and bottom.
            get { return new Thickness(left: 5, top: 7, right: 0, bottom: 0); }
        }
    }
}
