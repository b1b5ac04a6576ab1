/*
 * Resolves the address a web view should load. Absolute links are used as given, while
 * authenticated or relative links are joined onto the reporting base URL taken from an environment
 * variable, with a fixed fallback.
 */
using System;
using System.Collections.Generic;
using MobileApp.ViewModels.Base;

namespace MobileApp.ViewModels
{
    public class WebViewViewModel : AppViewModelBase
    {

        public string Uri { get; set; }
        public bool IsAuthenticatedLink { get; set; }

        public string GetUrl()
        {
            // An authenticated link goes through the base URL even when it is absolute, so it is
            // expected to be given as a path.
            if (IsAuthenticatedLink || !IsAbsoluteUrl(Uri))
            {
                var relativeLink = Uri;
                // The leading slash is dropped so that joining "/a/b" to the fallback base, which
                // ends in "/", gives one slash rather than two.
                if (relativeLink.StartsWith('/'))
                    relativeLink = relativeLink.Remove(0, 1);
                return new Uri((Environment.GetEnvironmentVariable("MATCHREPORT_REPORTING_BASE_URL") ?? "https://reporting.example/") + relativeLink).ToString();
            }
            return Uri;
        }

        private bool IsAbsoluteUrl(string url)
        {
            Uri result;
            // On Unix a path such as "/a/b" also parses as an absolute (file) URI; it is a link on the site.
            return System.Uri.TryCreate(url, UriKind.Absolute, out result) && !result.IsFile;
        }

        bool _isLoading = true;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                Set(() => IsLoading, ref _isLoading, value);
            }
        }
    }
}
