// Stands in for the LocalizationResourceManager.Maui package: {Translate key}, a binding to the text of the key that follows the culture.
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LocalizationResourceManager.Maui
{
    /// <summary>
    /// Gives a one-way binding to LocalizationResourceManager.Current[Text]; it works without a
    /// service provider, so code can call ProvideValue(null).
    /// </summary>
    [ContentProperty(nameof(Text))]
    [AcceptEmptyServiceProvider]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public string Text { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding($"[{Text}]", BindingMode.OneWay, source: LocalizationResourceManager.Current);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
