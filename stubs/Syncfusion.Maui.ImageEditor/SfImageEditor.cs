// Stands in for the Syncfusion.Maui.ImageEditor package: the editor shows its picture (an Image of its source); the
// toolbar of editing tools is not there, ShowToolbar is kept.
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.ImageEditor
{
    public class SfImageEditor : ContentView
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(SfImageEditor), null,
                propertyChanged: (editor, _, source) => ((SfImageEditor)editor).Content = new Image { Source = (ImageSource)source });

        public bool ShowToolbar { get; set; } = true;

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
    }
}
