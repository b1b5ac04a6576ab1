/*
 * Turns a Forms Entry into a numeric field on Android by showing a decimal number keyboard and
 * restricting the characters that can be typed.
 */
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid.Control
{
    public class NumericEntryRenderer : EntryRenderer
    {
        public NumericEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // When the element is being removed there is nothing to configure, so the method
            // returns after the base call.
            if (e.NewElement == null)
            {
                return;
            }

            Control.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            // Both period and comma are accepted so that either decimal separator can be typed;
            // the key listener rejects every other character, including a minus sign.
            Control.KeyListener = DigitsKeyListener.GetInstance("1234567890.,");
        }
    }
}
