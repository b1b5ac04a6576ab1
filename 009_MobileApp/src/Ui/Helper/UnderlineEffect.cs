/*
 * A routing effect that resolves to the platform effect registered as "Effects.UnderlineEffect".
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Helper
{
    public class UnderlineEffect : RoutingEffect
    {
        public const string EffectNamespace = "Effects";

        public UnderlineEffect() : base($"{EffectNamespace}.UnderlineEffect")
        {
        }
    }
}
