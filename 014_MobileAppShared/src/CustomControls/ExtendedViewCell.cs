/*
 * Adds a bindable SelectedBackgroundColor to a list view cell, defaulting to Color.Default; the
 * property only stores the value and nothing in this class reads it.
 */
using Xamarin.Forms;

namespace MobileApp.Shared.CustomControls
{
    public class ExtendedViewCell : ViewCell
    {
        public static readonly BindableProperty SelectedBackgroundColorProperty = BindableProperty.Create(
           "SelectedBackgroundColor",
           typeof(Color),
           typeof(ExtendedViewCell),
           Color.Default);

        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }
    }
}
