// Stand-in for more of Mono.Android: the list view a dialog's choices sit in, the video view, the digits key
// listener, the dialog show and dismiss listeners and the connectivity manager of the stand-in device (it is
// online through one connected network).
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context) { }
        public Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        public string[] Items { get; set; }
        public int CheckedItemPosition { get; set; } = -1;
    }

    /// <summary>A video view that keeps the video it was given and whether it plays (nothing is decoded).</summary>
    public class VideoView : SurfaceView
    {
        public VideoView(Context context) : base(context) { }
        public Android.Net.Uri VideoUri { get; private set; }
        public bool IsPlaying { get; private set; }
        public void SetVideoURI(Android.Net.Uri uri) => VideoUri = uri;
        public void Start() => IsPlaying = true;
        public void Pause() => IsPlaying = false;
        public void StopPlayback() => IsPlaying = false;
    }
}

namespace Android.Text.Method
{
    public interface IKeyListener : IJavaObject
    {
    }

    /// <summary>A key listener that accepts only the given characters.</summary>
    public class DigitsKeyListener : Java.Lang.Object, IKeyListener
    {
        DigitsKeyListener(string accepted) { Accepted = accepted; }
        public string Accepted { get; }
        public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener(accepted);
    }
}

namespace Android.Content
{
    public interface IDialogInterfaceOnDismissListener : IJavaObject
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnShowListener : IJavaObject
    {
        void OnShow(IDialogInterface dialog);
    }
}

namespace Android.Net
{
    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; set; } = true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo { get; } = new NetworkInfo();
    }
}
