using MobileApp.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    /// <summary>
    /// {i18n:Translate Key}: the AppResource string of that name in the current culture, or the key
    /// itself when there is none.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return null;
            return AppResource.ResourceManager.GetString(Text, AppResource.Culture) ?? Text;
        }
    }
}
