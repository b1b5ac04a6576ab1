// Stands in for the Plugin.LocalizationResourceManager.Maui package: {Translate key}, here bound to the resources and culture the app set up in LocalizationResourceManager.Maui.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Plugin.LocalizationResourceManager.Maui
{
    [ContentProperty(nameof(Text))]
    [AcceptEmptyServiceProvider]
    public class TranslateExtension : global::LocalizationResourceManager.Maui.TranslateExtension
    {
    }
}
