/*
 * Shared effect that Xamarin.Forms resolves to whichever platform effect is registered under the
 * base string.
 */
using Xamarin.Forms;

namespace MobileApp.Views
{
    public class ControlTooltipEffect : RoutingEffect
    {
        public ControlTooltipEffect() : base("MyCompany.TooltipEffect") { }
    }
}
