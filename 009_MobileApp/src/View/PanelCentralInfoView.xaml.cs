/*
 * Shows a panel central's details through XAML bindings that resolve against the object passed to
 * the constructor.
 */
using MobileApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelCentralInfoView : StackLayout
    {
        PanelCentral _central;
        public PanelCentralInfoView(PanelCentral central)
        {
            _central = central;
            // Set before InitializeComponent, so child elements created from XAML inherit this
            // context as they are added.
            this.BindingContext = _central;
            InitializeComponent();
        }
    }
}
