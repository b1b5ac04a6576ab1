/*
 * Swaps the standard Android WebView for one that adds an access-token header when the URL to
 * authorise is loaded. The renderer creates the special view only when the element is a
 * HybridWebView with a non-blank AccessToken. Otherwise the base renderer's view is used.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Webkit;
using NV.Xamarin.Forms.Controls;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid.Renderers
{
    public class HybridWebViewRenderer : WebViewRenderer
    {
        public HybridWebViewRenderer(Context context) : base(context)
        {
        }

        protected override Android.Webkit.WebView CreateNativeControl()
        {
            if (Element is HybridWebView elementWebview && !string.IsNullOrWhiteSpace(elementWebview.AccessToken))
            {
                // The token and the URL to match are read from the element once, at creation.
                // Later changes to those element properties do not reach this view.
                return new MyWebView(Context)
                {
                    accessToken = elementWebview.AccessToken,
                    authUrl = elementWebview.OriginalUrl
                };
            }
            else
            {
                return base.CreateNativeControl();
            }
        }
    }

    public class MyWebView : WebView
    {
        internal string accessToken;
        internal string authUrl;

        public MyWebView(Context context) : base(context)
        {
        }

        protected MyWebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void LoadUrl(string url)
        {
            // The header is added only on an exact string match with authUrl. Any other URL,
            // including a variant of that one, loads without it.
            if (!string.IsNullOrWhiteSpace(accessToken) && url == authUrl)
            {
                var headers = new Dictionary<string, string>
                {
                    {"Api-Authorize", accessToken}
                };
                base.LoadUrl(url, headers);
            }
            else
            {
                base.LoadUrl(url);
            }
        }
    }
}
