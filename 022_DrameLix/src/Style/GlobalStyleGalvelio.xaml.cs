/*
 * Code-behind for a XAML resource dictionary whose entries load at construction.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace DrameLix.Style
{
    public partial class GlobalStyleGalvelio : ResourceDictionary
    {
        public GlobalStyleGalvelio()
        {
            // Without this call, the resources declared in XAML never load.
            InitializeComponent();
        }
    }
}
