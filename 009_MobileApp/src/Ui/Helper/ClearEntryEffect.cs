/*
 * Routing effect that platform code resolves by the combined name "Effects.ClearEntryEffect".
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Helper
{
    public class ClearEntryEffect : RoutingEffect
    {
        public const string EffectNamespace = "Effects";

        public ClearEntryEffect() : base($"{EffectNamespace}.ClearEntryEffect")
        {
        }
    }
}
