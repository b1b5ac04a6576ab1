// Stands in for the Syncfusion.Maui.Core package: the text input layout (a frame around one input view, with its
// stroke) and the accessor through which the Syncfusion controls read their texts.
using System.Resources;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Core
{
    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty StrokeProperty =
            BindableProperty.Create(nameof(Stroke), typeof(Color), typeof(SfTextInputLayout), Colors.Gray);

        public Color Stroke
        {
            get => (Color)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }
    }
}

namespace Syncfusion.Maui.Core.Localization
{
    public static class LocalizationResourceAccessor
    {
        public static ResourceManager ResourceManager { get; set; }

        /// <summary>
        /// A text of the controls: the app's resource for the key where it holds one, else the key.
        /// </summary>
        public static string GetString(string key) => ResourceManager?.GetString(key) ?? key;
    }
}
