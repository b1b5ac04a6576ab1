// Stand-in for the players of Mono.Android's Android.Media namespace: sounds and videos keep their source and
// state; nothing is heard or drawn. A media player's sound file plays for its length (WAV files) by the clock, then
// completes.
using System;
using Android.Content;

namespace Android.Media
{
    public enum MediaInfo { Unknown = 1, VideoRenderingStart = 3, BufferingStart = 701, BufferingEnd = 702 }
    public enum MediaError { Unknown = 1, ServerDied = 100 }
    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4 }

    public class MediaPlayer : Java.Lang.Object
    {
        string source;
        int position, playId;
        DateTime startedAt;

        public int ResourceId { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool Looping { get; set; }
        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer { ResourceId = resid };

        /// <summary>The length of the prepared sound in milliseconds: a WAV file's from its header, else 0 (unknown).</summary>
        public int Duration { get; private set; }

        /// <summary>Where playback is, in milliseconds: the time played since the last start, from where it stood.</summary>
        public int CurrentPosition => IsPlaying ? Math.Min(position + (int)(DateTime.UtcNow - startedAt).TotalMilliseconds, Duration) : position;

        /// <summary>Raised on the main thread when playback reaches the end of a sound of known length.</summary>
        public event EventHandler Completion;

        public void SetDataSource(string path) => source = path;

        public void Prepare()
        {
            Duration = WavDuration(source);
            position = 0;
        }

        public void Start()
        {
            if (IsPlaying) return;
            startedAt = DateTime.UtcNow;
            IsPlaying = true;
            var id = ++playId;
            if (Duration > 0)
                System.Threading.Tasks.Task.Delay(Duration - position).ContinueWith(_ => Android.OS.Looper.MainLooper.Post(() =>
                {
                    if (id != playId || !IsPlaying) return;
                    IsPlaying = false;
                    position = 0;
                    if (Looping) Start();
                    else Completion?.Invoke(this, EventArgs.Empty);
                }));
        }

        public void Pause()
        {
            position = CurrentPosition;
            IsPlaying = false;
            playId++;
        }

        public void Stop()
        {
            IsPlaying = false;
            position = 0;
            playId++;
        }

        public void SeekTo(int msec)
        {
            var playing = IsPlaying;
            Pause();
            position = Math.Max(0, Math.Min(msec, Duration));
            if (playing) Start();
        }

        public void SetVolume(float leftVolume, float rightVolume) { }

        public void Release() => Stop();

        // A RIFF WAVE file's length: its data chunk's size over the byte rate of its format chunk.
        static int WavDuration(string path)
        {
            if (path == null || !System.IO.File.Exists(path)) return 0;
            using var reader = new System.IO.BinaryReader(System.IO.File.OpenRead(path));
            if (reader.BaseStream.Length < 12 || new string(reader.ReadChars(4)) != "RIFF") return 0;
            reader.ReadInt32();
            if (new string(reader.ReadChars(4)) != "WAVE") return 0;
            int byteRate = 0;
            while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
            {
                var chunk = new string(reader.ReadChars(4));
                var size = reader.ReadInt32();
                if (chunk == "data") return byteRate > 0 ? (int)(1000L * size / byteRate) : 0;
                var next = reader.BaseStream.Position + size + (size & 1);
                if (chunk == "fmt ") { reader.ReadInt32(); byteRate = reader.ReadInt32(); }
                reader.BaseStream.Position = next;
            }
            return 0;
        }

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
