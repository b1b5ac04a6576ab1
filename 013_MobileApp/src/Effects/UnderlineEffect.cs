/*
 * Routing effect that platform code resolves by the name "MobileApp.UnderlineEffect".
 */
using Xamarin.Forms;

namespace MobileApp.Effects
{
    public class UnderlineEffect : RoutingEffect
    {
        public UnderlineEffect() : base("MobileApp.UnderlineEffect")
        {
        }
    }
}
