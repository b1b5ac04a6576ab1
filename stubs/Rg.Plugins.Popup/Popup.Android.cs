// Stand-in for Rg.Plugins.Popup's Android platform part: Popup.Init, which an Android head calls with its
// activity before popups are shown.
using Android.Content;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool IsInitialized { get; private set; }

        public static Context Context { get; private set; }

        public static void Init(Context context)
        {
            Context = context;
            IsInitialized = true;
        }
    }
}
