/*
 * Shows a message string in a popup page with a custom animation, sized from the screen width, and
 * closes the topmost popup when the close handler fires.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupMessagePage : PopupPage
    {
        public PopupMessagePage(string message)
        {
            InitializeComponent();            
            popupStack.BackgroundColor = Color.FromRgb(64, 70, 82);
            // The frame takes about 77% of the screen width; a 390-wide screen gives 300.
            popupFrame.WidthRequest = App.ScreenWidth / 1.3;
            lblMessage.Text = message;
            Animation = new PopupAnimation();
        }

        private void OnClose(object sender, System.EventArgs e)
        {
            // Pops the topmost popup with animation; the returned task is not awaited, so the
            // handler returns at once.
            Rg.Plugins.Popup.Services.PopupNavigation.PopAsync(true);
        }
    }
}
