/*
 * Replaces the Android renderer for every Xamarin.Forms Label. When a label's StyleId is non-empty
 * and AndroidHelper.CheckFont accepts it, the renderer loads a typeface from the main activity's
 * assets, using StyleId as the asset path. Any exception from loading is logged at debug level and
 * not rethrown, so the label keeps its default typeface.
 */
using System;
using Android.Content;
using Android.Graphics;
using Microsoft.AppCenter.Crashes;
using MobileApp.Droid.Helpers;
using MobileApp.Logic;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using ALabelRenderer = Xamarin.Forms.Platform.Android.LabelRenderer;

[assembly: ExportRenderer(typeof(Label), typeof(MobileApp.Droid.Control.LabelCustomFontRenderer))]

namespace MobileApp.Droid.Control
{
    public class LabelCustomFontRenderer : ALabelRenderer
    {
        private readonly Context context;

        public LabelCustomFontRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            try
            {
                if (!string.IsNullOrEmpty(e.NewElement?.StyleId) && AndroidHelper.CheckFont(e.NewElement.StyleId))
                {
                    // The assets come from MainActivity.Instance, not from the context passed to
                    // the constructor, so the activity must already exist when a label is
                    // rendered.
                    Control.Typeface = Typeface.CreateFromAsset(MainActivity.Instance.Assets, e.NewElement.StyleId);
                }
            }
            catch (Exception ex)
            {
                Logger.LogDebug("LabelCustomFontRenderer.OnElementChanged: " + ex.Message);
            }
        }
    }
}
