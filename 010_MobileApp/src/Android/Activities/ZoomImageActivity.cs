/*
 * Shows one image, fetched from the URL passed in the launching intent, in a zoomable view, and
 * closes when the image is tapped or back is pressed. The image loads asynchronously into an
 * off-screen view, and its drawable is then copied into the zoom view. Both ways of closing set an
 * OK result carrying a "fromZoom" flag.
 */
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using UK.CO.Senab.Photoview;
using Android.Graphics;
using Android.Content.PM;
using FFImageLoading.Views;
using MobileApp.Android.Services;

namespace MobileApp.Android.Activities
{
    [Activity(Label = "Zoom Image", Theme = "@style/Theme.Transparent")]
    public class ZoomImageActivity : Activity
    {
        private string imageUrl;
        private PhotoView headerImage;

        protected override void OnCreate(Bundle bundle)
        {
            imageUrl = Intent.Extras.GetString("imageUrl");
            
            Title = "Zoom Image";

            // Android requires window features to be requested before SetContentView, so this must
            // stay ahead of the layout inflation.
            RequestWindowFeature(WindowFeatures.NoTitle);

            base.OnCreate(bundle);

            SetContentView(Resource.Layout.zoomImage);

            headerImage = FindViewById<PhotoView>(Resource.Id.headerImage);

            headerImage.MaximumScale = 5;
            
            headerImage.ViewTap += this.HeaderImageOnViewTap;

            // This view only serves as the load target and is never shown.
            var tempImageView = new ImageViewAsync(this);

            CacheHelper.LoadImageFromUrlOrCachedAsync(this, tempImageView, imageUrl, true, (imageView) =>
            {
                headerImage.SetImageDrawable(tempImageView.Drawable);
            });
        }

        private void HeaderImageOnViewTap(object sender, PhotoViewAttacher.ViewTapEventArgs tapArgs)
        {
            doFinish();
        }

        public override void OnBackPressed()
        {
            doFinish();
            // The result is set before the base call also finishes the activity.
            base.OnBackPressed();
        }

        void doFinish ()
        {
            var resultIntent = new Intent();
            resultIntent.PutExtra("fromZoom", true);
            this.SetResult(Result.Ok, resultIntent);
            this.Finish();
        }
    }
}
