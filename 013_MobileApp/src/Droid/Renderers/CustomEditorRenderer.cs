/*
 * Renders the custom editor control on Android with a bordered, optionally rounded background, a
 * Done keyboard action and its own disabled text colour. OnElementChanged applies all of this
 * styling once the native EditText exists. OnElementPropertyChanged reapplies only the part that
 * matches the changed property. Both paths build the background through CreateDrawable, so border
 * and fill always come from the element's current values.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views.InputMethods;
using Android.Widget;
using NV.Xamarin.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using CustomEditor = NV.Xamarin.Forms.Controls.CustomEditor; // Important To Use, Since The Original Class Extends Editor

namespace MobileApp.Droid.Renderers
{
    public class CustomEditorRenderer : EditorRenderer
    {
        public CustomEditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (Control != null && Element is CustomEditor customEditor)
            {
                var drawable = CreateDrawable(customEditor);
                Control.SetBackground(drawable);
                var control = Control;
                if (control != null)
                {
                    control.ImeOptions = ImeAction.Done;
                    // Enabled editors are forced to black text, and disabled ones use the
                    // element's DisabledTextColor.
                    control.SetTextColor(Element.IsEnabled ? Color.Black.ToAndroid() : customEditor.DisabledTextColor.ToAndroid());
                    // Signed decimal input is used only when ComplexNumberInput is on and the
                    // keyboard is Numeric. Otherwise the input type set by the base renderer
                    // stays.
                    if (customEditor.ComplexNumberInput && customEditor.Keyboard == Keyboard.Numeric)
                    {
                        control.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned | InputTypes.NumberFlagDecimal;
                    }
                }
            }
        }

        private GradientDrawable CreateDrawable(CustomEditor castElement)
        {
            var drawable = new GradientDrawable();
            var fillColor = castElement.InputBackgroundColor.ToAndroid();
            var borderColor = castElement.BorderColor.ToAndroid();

            // A radius of zero or below leaves the corners square.
            if (castElement.BorderRadius > 0)
            {
                drawable.SetCornerRadius((float)castElement.BorderRadius);
            }

            drawable.SetColor(fillColor);
            // The stroke width is given in pixels.
            drawable.SetStroke(2, borderColor);
            return drawable;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Only IsEnabled, ComplexNumberInput and BorderColor are handled here. A change to
            // BorderRadius or InputBackgroundColor alone does not rebuild the background.
            if (Element is CustomEditor customEditor && Control != null)
            {
                // Fix Disabled Color
                if (e.PropertyName == nameof(Editor.IsEnabled))
                {
                    Control.SetTextColor(Element.IsEnabled ? Color.Black.ToAndroid() : customEditor.DisabledTextColor.ToAndroid());
                }
                else if (e.PropertyName == nameof(CustomEditor.ComplexNumberInput))
                {
                    var control = Control;
                    // Same rule as in OnElementChanged: the flag and a Numeric keyboard are both
                    // required before signed decimal input is set.
                    if (control != null && customEditor.ComplexNumberInput && customEditor.Keyboard == Keyboard.Numeric)
                    {
                        control.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned | InputTypes.NumberFlagDecimal;
                    }
                }
                else if (e.PropertyName == nameof(CustomEditor.BorderColor))
                {
                    var drawable = CreateDrawable(customEditor);
                    Control.SetBackground(drawable);
                }
            }
        }
    }
}
