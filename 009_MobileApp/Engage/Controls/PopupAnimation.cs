using System.Threading.Tasks;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace MobileApp
{
    /// <summary>The popups' animation: the card grows into place when shown and fades out when closed.</summary>
    public class PopupAnimation : IPopupAnimation
    {
        public async Task Appearing(View content, PopupPage page)
        {
            if (content != null)
            {
                content.Scale = 0.8;
                await content.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicOut);
            }
        }

        public async Task Disappearing(View content, PopupPage page)
        {
            if (content != null)
            {
                await content.FadeTo(0, Constants.AnimationSpeed, Easing.CubicIn);
            }
        }
    }
}
