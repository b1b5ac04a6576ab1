/*
 * Declares a bare Xamarin.Forms view with two bindable properties, Color (default black) and
 * IsFilledUp (default false), so bindings and styles can set them.
 */
using Xamarin.Forms;

namespace MobileApp.PinView
{
    public class CircleView : View
    {
        public CircleView()
        { }

        /// <summary>
        /// Registered under the literal name "Color", which must stay equal to the CLR property
        /// name for bindings by name to resolve.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
             BindableProperty.Create("Color", typeof(Color), typeof(CircleView), Color.Black);

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public static readonly BindableProperty IsFilledUpProperty =
            BindableProperty.Create(nameof(IsFilledUp), typeof(bool), typeof(CircleView), false);

        /// <summary>
        /// Writes go through SetValue, so bound targets and property-changed listeners see each
        /// change.
        /// </summary>
        public bool IsFilledUp
        {
            get { return (bool)GetValue(IsFilledUpProperty); }
            set
            {
                SetValue(IsFilledUpProperty, value);
            }
        }
    }
}
