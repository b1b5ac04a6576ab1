using System.Net;
using Android.Webkit;
using MobileApp.PlatformsHooks;

namespace MobileApp.Platforms.Android.Hooks;

/// <summary>
/// Hook for cookie management
/// </summary>
public class CookieStoreHook : ICookieStoreHook
{
    /// <summary>
    /// Gets cookies from platform
    /// </summary>
    /// <param name="url">Base url to load</param>
    /// <param name="domain">Domain or null</param>
    /// <returns>Cookies</returns>
    public Task<List<Cookie>?> CurrentCookiesAsync(string url, string? domain)
    {
        // A synchronous read wrapped in a completed task. The domain argument is not used.
        return Task.FromResult(RefreshCookies(url));
    }

    /// <summary>
    /// Force synchronisation (primarely for apple but we want same behavior in other platforms)
    /// </summary>
    public void ForceSync()
    {
        CookieManager.Instance!.Flush();
    }

    private static List<Cookie>? RefreshCookies(string url)
    {
        var cookieString = CookieManager.Instance!.GetCookie(url);
        var cookies = new List<Cookie>();

        // Returns null rather than an empty list when the URL has no cookies.
        if (string.IsNullOrWhiteSpace(cookieString))
        {
            return null;
        }

        // The cookie string looks like "sid=abc; lang=en". Splitting on spaces gives name=value
        // parts, and the trailing ';' is stripped below.
        foreach (var pairsRaw in cookieString!.Split(' ').Where(cp => cp.Contains('=')))
        {
            var pairs = pairsRaw.Split(new[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (pairs.Length >= 2)
            {
                pairs[0] = pairs[0].Contains(':') ? pairs[0].Substring(0, pairs[0].IndexOf(':')) : pairs[0];
                pairs[1] = pairs[1].EndsWith(";") ? pairs[1].Substring(0, pairs[1].Length - 1) : pairs[1];
                // The string carries no path or domain, so the path is fixed to "/" and the domain
                // is the URL host.
                cookies.Add(new Cookie { Name = pairs[0], Value = pairs[1], Path = "/", Domain = new Uri(url).DnsSafeHost });
            }
        }

        return cookies;
    }
}
