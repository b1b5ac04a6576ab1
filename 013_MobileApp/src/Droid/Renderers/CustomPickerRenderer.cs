/*
 * Renders the custom picker on Android with a bordered, optionally rounded background and an
 * optional image at its right end. CreateDrawable builds the background when the element is
 * attached and again whenever BorderColor changes. The right image is loaded on a worker thread
 * through the handler chosen by GetHandler. It is then placed on the native control on the main
 * thread, but only if the renderer still holds the same control and element it started with.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using MobileApp.Droid.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using CustomPickerControl = NV.Xamarin.Forms.Controls.CustomPicker; // Important To Use, Since The Original Class Extends Picker

namespace MobileApp.Droid.Renderers
{
    public class CustomPickerRenderer : PickerRenderer
    {
        public CustomPickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if (Control != null && Element != null && Element is CustomPickerControl customPicker)
            {
                var drawable = CreateDrawable(customPicker);
                Control.SetBackground(drawable);

                if (customPicker.RightImage != null)
                {
                    var imageSource = customPicker.RightImage;
                    var handler = imageSource.GetHandler();
                    // Capturing the control lets the background task detect that the renderer was
                    // given a new native control or element while the image was loading, in which
                    // case the loaded image is dropped.
                    var captureControl = Control;

                    _ = Task.Run(async () =>
                    {
                        if (captureControl == Control && customPicker == Element)
                        {
                            var image = await handler.LoadImageAsync(imageSource, Context);

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // Checked again after the await, because the element or control
                                // may have changed during the load.
                                if (captureControl == Control && customPicker == Element)
                                {
                                    var marginDp = 10;
                                    var scale = Context.Resources.DisplayMetrics.Density;
                                    // Converts the 10 dp margin to pixels. For example, 10 dp at
                                    // density 2.75 gives 27 pixels after truncation.
                                    var marginPixels = (int) (marginDp * scale);
                                    var ico = new BitmapDrawable(Context.Resources, image);
                                    // The image goes in the right compound-drawable slot at its
                                    // own size, and the left and right padding keep the text and
                                    // the image away from the edges.
                                    Control.SetCompoundDrawablesWithIntrinsicBounds(null, null, ico, null);
                                    Control.SetPadding(marginPixels, Control.PaddingTop, marginPixels, Control.PaddingBottom);
                                }
                            });
                        }
                    });
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Element is CustomPickerControl customPicker && Control != null)
            {
                // Only BorderColor triggers a rebuild of the background here.
                if (e.PropertyName == nameof(CustomPickerControl.BorderColor))
                {
                    var drawable = CreateDrawable(customPicker);
                    Control.SetBackground(drawable);
                }
            }
        }

        private GradientDrawable CreateDrawable(CustomPickerControl castElement)
        {
            var drawable = new GradientDrawable();
            var fillColor = castElement.InputBackgroundColor.ToAndroid();
            var borderColor = castElement.BorderColor.ToAndroid();

            // Corners stay square unless BorderRadius is positive. The stroke below is 2 pixels
            // wide.
            if (castElement.BorderRadius > 0)
            {
                drawable.SetCornerRadius((float)castElement.BorderRadius);
            }

            drawable.SetColor(fillColor);
            drawable.SetStroke(2, borderColor);
            return drawable;
        }
    }
}
