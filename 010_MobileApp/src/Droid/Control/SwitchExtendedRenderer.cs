/*
 * Renders SwitchExtended on Android by tinting the switch thumb with the element's TintColor when
 * checked and gray when unchecked, through a ColorStateList built when an element is attached.
 */
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Java.Lang;
using MobileApp.Ui.Extension;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid.Control
{
    public class SwitchExtendedRenderer : SwitchRenderer
    {
        private Context context;

        public SwitchExtendedRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Switch> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement == null)
            {
                return;
            }

            // The negated attribute id matches the unchecked state; ColorStateList pairs each
            // state set with the color at the same position in colors.
            int[][] states =
            {
                new int[] {
                    global::Android.Resource.Attribute.StateChecked
                },
                new int[] {
                    -global::Android.Resource.Attribute.StateChecked
                }
            };
            // Element is cast to SwitchExtended, so this renderer expects that control.
            int[] colors =
            {
                ((SwitchExtended)Element).TintColor.ToAndroid(),
                Android.Graphics.Color.Gray
            };

            ColorStateList colorStateList = new ColorStateList(states, colors);

            try
            {
                Control.ThumbTintList = colorStateList;
            }
            catch (NoSuchMethodError noSuchMethodError)
            {
                //code for SDK Version < 21
            }
        }
    }
}
