/*
 * XAML markup extension that turns its Text, set as content, into a localized string through
 * Localize.GetString, giving null when Text is unset.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Resx;
using ResxAppResources = MobileApp.Resx.AppResources;

namespace MobileApp
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return null;

            return Localize.GetString(Text, Text);
        }
    }
}
