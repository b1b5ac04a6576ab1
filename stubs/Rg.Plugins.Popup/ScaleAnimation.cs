// Stand-in for the Rg.Plugins.Popup package: the scale animation a popup page declares in XAML, written from its
// callers. The content grows from ScaleIn to full size when shown and shrinks to ScaleOut when closed, over the
// given durations; the background fades with it when HasBackgroundAnimation is set.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation : IPopupAnimation
    {
        public Rg.Plugins.Popup.Enums.MoveAnimationOptions PositionIn { get; set; }

        public Rg.Plugins.Popup.Enums.MoveAnimationOptions PositionOut { get; set; }

        public double ScaleIn { get; set; } = 0.8;

        public double ScaleOut { get; set; } = 0.8;

        public uint DurationIn { get; set; } = 200;

        public uint DurationOut { get; set; } = 200;

        public Easing EasingIn { get; set; } = Easing.Linear;

        public Easing EasingOut { get; set; } = Easing.Linear;

        public bool HasBackgroundAnimation { get; set; } = true;

        public async Task Appearing(View content, PopupPage page)
        {
            if (content == null)
            {
                return;
            }

            content.Scale = ScaleIn;
            if (HasBackgroundAnimation)
            {
                page.Opacity = 0;
                await Task.WhenAll(content.ScaleTo(1, DurationIn, EasingIn), page.FadeTo(1, DurationIn, EasingIn));
            }
            else
            {
                await content.ScaleTo(1, DurationIn, EasingIn);
            }
        }

        public async Task Disappearing(View content, PopupPage page)
        {
            if (content == null)
            {
                return;
            }

            if (HasBackgroundAnimation)
            {
                await Task.WhenAll(content.ScaleTo(ScaleOut, DurationOut, EasingOut), page.FadeTo(0, DurationOut, EasingOut));
            }
            else
            {
                await content.ScaleTo(ScaleOut, DurationOut, EasingOut);
            }
        }
    }
}
