// Stand-in for the Xamarin.Facebook.Share.Android binding (Xamarin.Facebook.Share.Model, .Widget): a sign-in
// and sharing service is not rebuilt. The share dialog's native mode needs the Facebook app, which the stand-in
// device does not have; its web mode shows the link, recorded as a view intent for the share page.
using Android.App;

namespace Xamarin.Facebook.Share.Model
{
    public abstract class ShareContent : Java.Lang.Object
    {
    }

    public sealed class ShareLinkContent : ShareContent
    {
        ShareLinkContent(Android.Net.Uri contentUrl) { ContentUrl = contentUrl; }

        public Android.Net.Uri ContentUrl { get; }

        public sealed class Builder : Java.Lang.Object
        {
            Android.Net.Uri contentUrl;
            public Builder SetContentUrl(Android.Net.Uri contentUrl) { this.contentUrl = contentUrl; return this; }
            public ShareLinkContent Build() => new ShareLinkContent(contentUrl);
        }
    }
}

namespace Xamarin.Facebook.Share.Widget
{
    using Xamarin.Facebook.Share.Model;

    public class ShareDialog : Java.Lang.Object
    {
        readonly Activity activity;

        public ShareDialog(Activity activity) { this.activity = activity; }

        public bool CanShow(ShareContent content, Mode mode) => content is ShareLinkContent && mode != Mode.Native;

        public void Show(ShareContent content, Mode mode)
        {
            if (!CanShow(content, mode)) return;
            var link = ((ShareLinkContent)content).ContentUrl?.ToString();
            activity.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse("https://www.facebook.com/sharer/sharer.php?u=" + System.Uri.EscapeDataString(link ?? string.Empty))));
        }

        public sealed class Mode : Java.Lang.Object
        {
            Mode(string name) { Name = name; }
            public string Name { get; }
            public static Mode Automatic { get; } = new Mode("AUTOMATIC");
            public static Mode Native { get; } = new Mode("NATIVE");
            public static Mode Web { get; } = new Mode("WEB");
        }
    }
}
