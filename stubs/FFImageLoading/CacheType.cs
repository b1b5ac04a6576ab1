// Stand-in for the Xamarin.FFImageLoading package: the cache kinds an image load may use.
namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        All,
        Memory,
        Disk,
        None
    }
}
