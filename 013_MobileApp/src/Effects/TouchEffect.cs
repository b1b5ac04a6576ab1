using Xamarin.Forms;

// This is done to make the effect type visible publicly as ResolutionGroupName.
[assembly: ResolutionGroupName("nv")]

namespace MobileApp.Effects
{
    /// <summary>
    /// A platform effect resolved as "nv.TouchEffect", which needs the "nv" ResolutionGroupName. It
    /// forwards native touches as TouchAction events.
    /// </summary>
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        public TouchEffect() :
            base("nv.TouchEffect")
        {
        }

        /// <summary>
        /// Capture is set here for the platform effect to read.
        /// </summary>
        public bool Capture { get; set; } = false;

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }
}
