/*
 * Gives this partial page a constructor without arguments, which only builds its XAML-defined
 * controls.
 */
using MobileApp.Helpers;
using MobileApp.ViewModel.PanelInfo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View.PanelInfo
{
    public partial class PanelCardView : ContentPage
    {
        public PanelCardView()
        {
            InitializeComponent();
        }
    }
}
