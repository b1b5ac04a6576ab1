/*
 * A Tile built from compiled XAML whose only customisation is the margin around its image.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls.CommonTiles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportALeakTile : Tile
    {
        public ReportALeakTile()
        {
            InitializeComponent();
        }

        protected override Thickness ImageMargin
        {
            // The -5 bottom margin lets the image reach 5 units beyond its usual lower bound.
            get { return new Thickness(left: 30, top: 15, right: 25, bottom: -5); }
        }
    }
}
