/*
 * Routing effect that platform code resolves by the name "MobileApp.SafeAreaTopEffect".
 */
using Xamarin.Forms;

namespace MobileApp.Effects
{
    public class SafeAreaTopEffect : RoutingEffect
    {
        public SafeAreaTopEffect() : base("MobileApp.SafeAreaTopEffect")
        {
        }
    }
}
