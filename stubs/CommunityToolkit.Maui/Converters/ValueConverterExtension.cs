// Stands in for the CommunityToolkit.Maui package: what the toolkit's converters share, so each can be used as a resource, as {toolkit:Name} or from code.
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CommunityToolkit.Maui.Converters
{
    /// <summary>
    /// As a markup extension a converter provides itself.
    /// </summary>
    [AcceptEmptyServiceProvider]
    public abstract class ValueConverterExtension : BindableObject, IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }

    /// <summary>
    /// A converter that only converts from the source to the view.
    /// </summary>
    public abstract class BaseConverterOneWay : ValueConverterExtension, IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"{GetType().Name} only converts one way.");
        }
    }
}
