/*
 * Platform hook that lists cookies for a URL and domain asynchronously and forces a sync.
 */
using Microsoft.Maui.Controls;

namespace MobileApp.PlatformsHooks;
using System.Net;

public interface ICookieStoreHook
{
    Task<List<Cookie>> CurrentCookiesAsync(string url, string domain);

    void ForceSync();
}
