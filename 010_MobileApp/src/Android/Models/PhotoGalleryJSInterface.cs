/*
 * Small JavaScript-facing object for a photo gallery page. PhotoZoom opens the zoom screen for one
 * image, and Command handles only the comment login prompt, ignoring any other command name.
 */
using Java.Interop;
using System;
using Android.App;
using MobileApp.Android.Helpers;
using Android.Webkit;
using Android.Content;

namespace MobileApp.Android.Models
{
    class PhotoGalleryJSInterface : Java.Lang.Object
    {
        Activity parentActivity;

        public PhotoGalleryJSInterface(Activity parentActivity)
        {
            this.parentActivity = parentActivity;
        }

        [JavascriptInterface]
        [Export]
        public void PhotoZoom(string imageUrl)
        {
            // The image URL goes to ZoomImageActivity as the "imageUrl" extra.
            var intent = new Intent(parentActivity, typeof(Activities.ZoomImageActivity));
            intent.PutExtra("imageUrl", imageUrl);
            parentActivity.StartActivity(intent);
        }

        [JavascriptInterface]
        [Export]
        public void Command(string command, string data)
        {
            if (command == "comment-login-auth")
            {
                MobileAppHelper.CommentPage(parentActivity);
            }
        }
    }
}
