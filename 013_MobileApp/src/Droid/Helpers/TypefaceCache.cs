/*
 * Holds one process-wide ITypefaceCache, which is created lazily as a DefaultTypefaceCache on
 * first read and can be replaced by assignment.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text.Style;

namespace MobileApp.Droid.Helpers
{
    public static class TypefaceCache
    {
        private static ITypefaceCache sharedCache;

        public static ITypefaceCache SharedCache
        {
            get
            {
                if (sharedCache == null)
                {
                    sharedCache = new DefaultTypefaceCache();
                }

                return sharedCache;
            }
            set
            {
                // The exact-type check means PurgeCache is called only on a DefaultTypefaceCache
                // itself, not on a subclass, before it is replaced.
                if (sharedCache != null && sharedCache.GetType() == typeof(DefaultTypefaceCache))
                {
                    ((DefaultTypefaceCache)sharedCache).PurgeCache();
                }

                sharedCache = value;
            }
        }
    }
}
