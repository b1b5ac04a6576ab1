/*
 * Attaching this routes to the platform effect registered under its resolution id.
 */
using Xamarin.Forms;

namespace MobileApp.Views
{
    public class NoShiftEffect : RoutingEffect
    {
        public NoShiftEffect() : base("MyCompany.NoShiftEffect") { }
    }
}
