using Android.Content;
using Android.Support.V7.Widget;

namespace MobileApp.Android.Controls
{
    /// <summary>A list layout that lays out a screen's height beyond the visible items, so their images load early.</summary>
    public class PreCachingLayoutManager : LinearLayoutManager
    {
        readonly int extraLayoutSpace;
        public PreCachingLayoutManager(Context context) : base(context) { extraLayoutSpace = context.Resources.DisplayMetrics.HeightPixels; }
        public override int GetExtraLayoutSpace(RecyclerView.State state) => extraLayoutSpace;
    }
}
