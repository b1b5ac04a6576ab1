/*
 * Code-behind for a Xamarin.Forms view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalListInputView : ContentView
    {
        public ModalListInputView()
        {
            // Builds the controls declared in the paired XAML before the view is used.
            InitializeComponent();
        }
    }
}
