/*
 * A Tile built from compiled XAML whose only customisation is the margin around its image.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls.CommonTiles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpAdviceTile : Tile
    {
        public HelpAdviceTile()
        {
            InitializeComponent();
        }

        protected override Thickness ImageMargin
        {
            // The -3 bottom margin lets the image reach 3 units beyond its usual lower bound.
            get { return new Thickness(left: 6, top: 9, right: 0, bottom: -3); }
        }
    }
}
