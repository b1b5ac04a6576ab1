/*
 * Supplies the Android base URL, which points at the app's bundled asset folder.
 */
using DrameLix.Base;

namespace DrameLix.Platforms.Android;

public class BaseUrl : IBaseUrl
{
    public string Get()
    {
        return "file:///android_asset/";
    }
}
