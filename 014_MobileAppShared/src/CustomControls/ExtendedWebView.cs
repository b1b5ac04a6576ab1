/*
 * Extends WebView with two bindable strings, an API access token and a payment page URL. Both
 * getters use Convert.ToString, so a null stored value reads back as an empty string.
 */
using System;
using MobileApp.Shared.Models;
using Xamarin.Forms;

namespace MobileApp.Shared.CustomControls
{
    public class ExtendedWebView : WebView
    {
        /// <summary>
        /// The default is read from SessionContext.Current once, when the static fields initialise,
        /// so a later session token is not reflected in the default.
        /// </summary>
        public static readonly BindableProperty ApiAccessTokenProperty = BindableProperty.Create(
            "ApiAccessToken",
            typeof(string),
            typeof(ExtendedWebView),
            SessionContext.Current.ApiAccessToken);

        /// <summary>
        /// The default is built once by replacing the {WebsiteBaseUri} placeholder with
        /// Settings.Common.Website.
        /// </summary>
        public static readonly BindableProperty MakePaymentUrlProperty = BindableProperty.Create(
            "MakePaymentUrl",
            typeof(string),
            typeof(ExtendedWebView),
            Settings.Common.MakePaymentUri.Replace("{WebsiteBaseUri}", Settings.Common.Website));

        public string ApiAccessToken
        {
            get { return Convert.ToString(GetValue(ApiAccessTokenProperty)); }
            set { SetValue(ApiAccessTokenProperty, value); }
        }

        public string MakePaymentUrl
        {
            get { return Convert.ToString(GetValue(MakePaymentUrlProperty)); }
            set { SetValue(MakePaymentUrlProperty, value); }
        }
    }
}
