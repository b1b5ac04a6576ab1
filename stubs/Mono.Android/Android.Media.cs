// Stand-in for the players of Mono.Android's Android.Media namespace: sounds and videos keep their source and
// state; nothing is played.
using System;
using Android.Content;

namespace Android.Media
{
    public enum MediaInfo { Unknown = 1, VideoRenderingStart = 3, BufferingStart = 701, BufferingEnd = 702 }
    public enum MediaError { Unknown = 1, ServerDied = 100 }
    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4 }

    public class MediaPlayer : Java.Lang.Object
    {
        public int ResourceId { get; private set; }
        public bool IsPlaying { get; private set; }
        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer { ResourceId = resid };
        public void Start() => IsPlaying = true;
        public void Stop() => IsPlaying = false;
        public void Release() => IsPlaying = false;

        public class ErrorEventArgs : EventArgs { public ErrorEventArgs(MediaError what) { What = what; } public MediaError What { get; } public bool Handled { get; set; } }
        public class InfoEventArgs : EventArgs { public InfoEventArgs(MediaInfo what) { What = what; } public MediaInfo What { get; } public bool Handled { get; set; } }
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant());
    }
}

namespace Android.Widget
{
    public class VideoView : Android.Views.SurfaceView
    {
        public VideoView(Context context) : base(context) { }
        public Android.Net.Uri VideoUri { get; private set; }
        public bool IsPlaying { get; private set; }
        public event EventHandler<Android.Media.MediaPlayer.ErrorEventArgs> Error;
        public event EventHandler Prepared;
        public event EventHandler<Android.Media.MediaPlayer.InfoEventArgs> Info;
        public event EventHandler Completion;
        public void SetVideoURI(Android.Net.Uri uri) => VideoUri = uri;
        public void Start() => IsPlaying = true;
        public void Pause() => IsPlaying = false;
    }
}
