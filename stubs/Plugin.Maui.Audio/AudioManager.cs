// Stands in for the Plugin.Maui.Audio package: the audio manager the apps register as a service or read as Current,
// its players and recorders. A machine without sound output or microphone: a player "plays" for the clip's length
// (read from a WAV header, else none) and then raises PlaybackEnded; a recorder records silence for as long as it
// runs, handed back as a WAV stream.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Maui.Audio
{
    public interface IAudioManager
    {
        IAudioPlayer CreatePlayer(Stream audioStream);

        IAudioRecorder CreateRecorder();
    }

    public class AudioManager : IAudioManager
    {
        public static IAudioManager Current { get; } = new AudioManager();

        public IAudioPlayer CreatePlayer(Stream audioStream) => new AudioPlayer(audioStream);

        public IAudioRecorder CreateRecorder() => new AudioRecorder();
    }

    public interface IAudioPlayer : IDisposable
    {
        event EventHandler PlaybackEnded;

        double Duration { get; }

        bool IsPlaying { get; }

        void Play();

        void Pause();

        void Stop();
    }

    public interface IAudioSource
    {
        Stream GetAudioStream();
    }

    public interface IAudioRecorder
    {
        bool IsRecording { get; }

        Task StartAsync();

        Task<IAudioSource> StopAsync();
    }

    internal sealed class AudioPlayer : IAudioPlayer
    {
        int playId;

        internal AudioPlayer(Stream audioStream)
        {
            var memory = new MemoryStream();
            audioStream?.CopyTo(memory);
            Duration = WavSeconds(memory.ToArray());
        }

        public event EventHandler PlaybackEnded;

        public double Duration { get; }

        public bool IsPlaying { get; private set; }

        public void Play()
        {
            IsPlaying = true;
            var id = ++playId;
            // No sound plays in this stub: a timer of the clip's length ends playback and raises
            // PlaybackEnded, and a Play after Pause starts the whole length again.
            // Plugin.Maui.Audio plays through the platform's player and resumes from the paused
            // position.
            Task.Delay(TimeSpan.FromSeconds(Duration)).ContinueWith(_ =>
            {
                if (id == playId && IsPlaying)
                {
                    IsPlaying = false;
                    PlaybackEnded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public void Pause()
        {
            playId++;
            IsPlaying = false;
        }

        public void Stop() => Pause();

        public void Dispose() => Stop();

        // The length of a WAV clip: its data size over its byte rate (0 for anything else).
        internal static double WavSeconds(byte[] wav)
        {
            // A Duration only comes from a WAV header here, so any other format gives 0 and ends
            // at once on Play; Plugin.Maui.Audio reports the length of any format the platform
            // decodes.
            if (wav.Length < 44 || wav[0] != 'R' || wav[1] != 'I' || wav[2] != 'F' || wav[3] != 'F')
                return 0;
            var byteRate = BitConverter.ToInt32(wav, 28);
            return byteRate > 0 ? (double)BitConverter.ToInt32(wav, 40) / byteRate : 0;
        }
    }

    internal sealed class AudioRecorder : IAudioRecorder
    {
        const int SampleRate = 8000;
        DateTime startedAt;

        public bool IsRecording { get; private set; }

        public Task StartAsync()
        {
            startedAt = DateTime.UtcNow;
            IsRecording = true;
            return Task.CompletedTask;
        }

        public Task<IAudioSource> StopAsync()
        {
            IsRecording = false;
            // The recording is silence as long as the recorder ran; Plugin.Maui.Audio records the
            // microphone.
            var samples = (int)((DateTime.UtcNow - startedAt).TotalSeconds * SampleRate);
            var wav = new MemoryStream();
            using (var writer = new BinaryWriter(wav, System.Text.Encoding.ASCII, true))
            {
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + samples);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(SampleRate);
                writer.Write(SampleRate);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write("data".ToCharArray());
                writer.Write(samples);
                for (var i = 0; i < samples; i++)
                    writer.Write((byte)128);
            }
            return Task.FromResult<IAudioSource>(new RecordedSource(wav.ToArray()));
        }

        sealed class RecordedSource : IAudioSource
        {
            readonly byte[] wav;

            internal RecordedSource(byte[] wav) => this.wav = wav;

            public Stream GetAudioStream() => new MemoryStream(wav);
        }
    }
}
