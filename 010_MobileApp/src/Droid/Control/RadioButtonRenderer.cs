/*
 * Renders a custom radio button element as a native Android RadioButton and keeps the checked
 * state, text and size in step in both directions. The native control is created once. A native
 * check change writes to the element, and element property changes write back to the native
 * control. Text color and button tint are applied only when an element is attached.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Content.Res;
using Android.Widget;
using MobileApp.Ui.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid.Control
{
    public class RadioButtonRenderer : ViewRenderer<CustomRadioButton, Android.Widget.RadioButton>
    {
		Context context;
        public RadioButtonRenderer(Context context) : base(context)
        {
			this.context = context;
        }


        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Set as control.")]
        protected override void OnElementChanged(ElementChangedEventArgs<CustomRadioButton> e)
        {
            // The base call runs before the null check, so a null argument reaches it first.
            base.OnElementChanged(e);

            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            if (e.OldElement != null)
            {
                // Detaches from the previous element so it no longer drives this control after the
                // element is replaced.
                e.OldElement.PropertyChanged -= ElementOnPropertyChanged;
            }

            if (e.NewElement == null)
            {
                return;
            }

            //Instantiate the native control and assign it to the Control property with
            //the SetNativeControl method
            if (Control == null)
            {
                var radioButton = new Android.Widget.RadioButton(Context);
                radioButton.CheckedChange += RadioButtonCheckedChange;
                SetNativeControl(radioButton);
            }

            //Update control property as needed

            Control.Text = e.NewElement.Text;
            Control.Checked = e.NewElement.Checked;
            Control.TextSize = (float)e.NewElement.TextSize;

            // A negative attribute id means the state is absent, so the second row matches any
            // unchecked button.
            int[][] states = new int[][] {
            new int[] { Android.Resource.Attribute.StateChecked }, // checked
            new int[] { -Android.Resource.Attribute.StateChecked } // unchecked
             };
            int[] colors = new int[] {
                (int)e.NewElement.TextColor.ToAndroid(),
                Android.Graphics.Color.Gray
            };

            // Checked buttons are tinted with the element's text color and unchecked ones are
            // gray.
            ColorStateList myList = new ColorStateList(states, colors);

            try
            {
                // The button tint setter only exists from API 21; on older devices the call throws
                // and the default tint stays.
                Control.ButtonTintList = myList;
            }
            catch (Java.Lang.NoSuchMethodError)
            {
            }

            Control.SetTextColor(e.NewElement.TextColor.ToAndroid());

            // Subscribed last, so the initial assignments above do not echo through the handler.
            Element.PropertyChanged += ElementOnPropertyChanged;
        }

        void RadioButtonCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Writing back to the element fires Checked again, but re-setting the same value on
            // the native button raises no further event, so this does not loop.
            this.Element.Checked = e.IsChecked;
        }

        private void ElementOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Control == null)
            {
                return;
            }

            // Only these three properties are mirrored; other element changes are ignored here.
            switch (e.PropertyName)
            {
                case "Checked":
                    Control.Checked = Element.Checked;
                    break;
                case "Text":
                    Control.Text = Element.Text;
                    break;
                case "TextSize":
                    Control.TextSize = (float)Element.TextSize;
                    break;
            }
        }
    }
}
