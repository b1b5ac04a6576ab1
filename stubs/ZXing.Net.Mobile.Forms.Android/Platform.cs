// Stand-in for ZXing.Net.Mobile.Forms.Android: Init, which the head calls at start.
namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static bool IsInitialized { get; private set; }

        public static void Init() => IsInitialized = true;
    }
}
