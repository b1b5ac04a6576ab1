/*
 * A Tile built from compiled XAML whose only customisation is the margin around its image.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls.CommonTiles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsTile : Tile
    {
        public ContactUsTile()
        {
            InitializeComponent();
        }

        protected override Thickness ImageMargin
        {
            // The -3 bottom margin lets the image reach 3 units beyond its usual lower bound.
            get { return new Thickness(right: 40, left: 45, top: 9, bottom: -3); }
        }
    }
}
