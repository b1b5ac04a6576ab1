/*
 * Gives the shared namespace a Resource class built on the Android designer resources.
 */
namespace MobileApp.Shared
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
    }
}
