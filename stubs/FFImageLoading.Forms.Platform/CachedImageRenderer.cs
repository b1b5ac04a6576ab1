// Stand-in for FFImageLoading.Forms.Platform (Android): Init, which the head calls before Forms.Init.
namespace FFImageLoading.Forms.Platform
{
    public class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static bool? FastRenderer { get; private set; }

        public static void Init(bool? enableFastRenderer)
        {
            FastRenderer = enableFastRenderer;
            IsInitialized = true;
        }
    }
}
