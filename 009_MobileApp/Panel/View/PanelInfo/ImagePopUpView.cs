using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace MobileApp.View.PanelInfo
{
    /// <summary>
    /// A panel picture enlarged over the page; a tap on it closes the popup.
    /// </summary>
    public class ImagePopUpView : PopupPage
    {
        public ImagePopUpView(ImageSource source)
        {
            var image = new Image { Source = source, Aspect = Aspect.AspectFit };
            image.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () => await PopupNavigation.Instance.RemovePageAsync(this))
            });
            Content = new StackLayout { Padding = 10, Children = { image } };
        }
    }
}
