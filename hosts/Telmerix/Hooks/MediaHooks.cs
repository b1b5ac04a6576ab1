/*
 * Three device hooks for a machine host. DeviceMediaPickerHook starts a capture or pick and
 * reports only through events: ShowWaiting first, then HideWaiting and PictureResult once the pick
 * ends, whatever the outcome. DeviceEmailSendingHook either opens a message in the device's mail
 * composer, writing pictures to temporary files to attach them, or sends the mail itself over
 * SMTP. It reports the outcome through EmailSent, EmailFailed or EmailCancelled. AudioHook has no
 * output: it keeps a clock made of a start time, a paused position and a run counter, and a
 * delayed task raises AudioItemFinished once the clip's length has passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp;
using MobileApp.Logic.Platform.Hook;
using MobileApp.PlatformsHooks;
using Xamarin.Essentials;

namespace Telmerix.Hooks
{
    /// <summary>
    /// IDeviceMediaPickerHook through Xamarin.Essentials MediaPicker (the device's): the picture is
    /// read and handed back in PictureResult; a cancelled pick gives a result with Cancel set.
    /// </summary>
    public class DeviceMediaPickerHook : IDeviceMediaPickerHook
    {
        public event EventHandler<MediaPickerEventArgs> PictureResult;

        public event EventHandler<EventArgs> ShowWaiting;

        public event EventHandler<EventArgs> HideWaiting;

        public int MaximalWidth { get; set; }

        public int MaximalHeight { get; set; }

        public void TakeOrSelectPicture(bool imageAlreadyTaken = false, bool isReadOnly = false, bool multiplePickAllowed = false, int multiplePickMax = 1)
        {
            SelectPicture();
        }

        public void TakePicture(string overlayPicture = null)
        {
            // The task is discarded, so the picture only arrives through PictureResult. Pick
            // catches its own exceptions, so none is left unobserved.
            _ = Pick(MediaPicker.CapturePhotoAsync);
        }

        public void SelectPicture()
        {
            _ = Pick(MediaPicker.PickPhotoAsync);
        }

        /// <summary>
        /// picker is called with null options. HideWaiting always comes before PictureResult, and
        /// both are raised after the try/catch, so a failure still closes the waiting indicator.
        /// </summary>
        private async Task Pick(Func<MediaPickerOptions, Task<FileResult>> picker)
        {
            ShowWaiting?.Invoke(this, EventArgs.Empty);
            MediaPickerEventArgs result;
            try
            {
                var file = await picker(null);
                // A null FileResult means the user left the picker without choosing a file.
                if (file == null)
                {
                    result = new MediaPickerEventArgs((byte[])null) { Cancel = true };
                }
                else
                {
                    // The whole picture is read into memory; the event carries bytes, not a path.
                    using (var stream = await file.OpenReadAsync())
                    using (var memory = new MemoryStream())
                    {
                        await stream.CopyToAsync(memory);
                        result = new MediaPickerEventArgs(memory.ToArray());
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
                // Any failure is logged and reported the same way as a cancel, with no bytes.
                result = new MediaPickerEventArgs((byte[])null) { Cancel = true };
            }

            HideWaiting?.Invoke(this, EventArgs.Empty);
            PictureResult?.Invoke(this, result);
        }
    }

    /// <summary>
    /// IDeviceEmailSendingHook: e-mails are composed through Xamarin.Essentials Email (the device's);
    /// the direct sending goes to the SMTP host given.
    /// </summary>
    public class DeviceEmailSendingHook : IDeviceEmailSendingHook
    {
        public event EventHandler<EventArgs> EmailSent;

        public event EventHandler<EventArgs> EmailFailed;

        public event EventHandler<EventArgs> EmailCancelled;

        public void SendEmail(IList<string> recipients, IList<string> recipientsCC, IList<string> recipientsBcc, string subject, string htmlMessage)
        {
            // An empty picture array makes Compose attach nothing.
            _ = Compose(recipients, recipientsCC, recipientsBcc, subject, htmlMessage, new byte[0][]);
        }

        public void SendEmailAccidentObdavio(IList<string> recipients, IList<string> recipientsCC, IList<string> recipientsBcc, string subject, byte[] picture1, byte[] picture2, byte[] picture3, byte[] picture4, string htmlMessage)
        {
            // Compose skips null slots, so any of the four pictures may be left out.
            _ = Compose(recipients, recipientsCC, recipientsBcc, subject, htmlMessage, new[] { picture1, picture2, picture3, picture4 });
        }

        /// <summary>
        /// Blocks the calling thread until the SMTP exchange ends, and raises its event before
        /// returning. Each entry of pictureFiles is a file path that is attached as given. A
        /// failure while building, attaching or sending goes to EmailFailed.
        /// </summary>
        public void SendDirectEmailWithPictures(string emailHostname, string emailUsername, string emailPassword, string from, string to, string subject, string body, IList<string> pictureFiles)
        {
            try
            {
                using (var message = new MailMessage(from, to, subject, body))
                using (var client = new SmtpClient(emailHostname) { Credentials = new System.Net.NetworkCredential(emailUsername, emailPassword) })
                {
                    foreach (var file in pictureFiles ?? new List<string>())
                    {
                        message.Attachments.Add(new Attachment(file));
                    }

                    client.Send(message);
                }

                EmailSent?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                Logger.LogError(e);
                EmailFailed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The public methods discard this task, so every outcome has to leave through an event;
        /// nothing is thrown to the caller.
        /// </summary>
        private async Task Compose(IList<string> to, IList<string> cc, IList<string> bcc, string subject, string html, byte[][] pictures)
        {
            try
            {
                // The recipient lists are copied with ToList; null lists stay null.
                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = html,
                    BodyFormat = EmailBodyFormat.Html,
                    To = to?.ToList(),
                    Cc = cc?.ToList(),
                    Bcc = bcc?.ToList()
                };
                // EmailAttachment takes a file path, so each picture is first saved under the data
                // folder's temp folder with a random name. The name always ends in .jpg, whatever
                // the bytes are.
                var folder = Path.Combine(PortableStorage.DataDirectory, "temp");
                Directory.CreateDirectory(folder);
                foreach (var picture in pictures.Where(p => p != null))
                {
                    var file = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".jpg");
                    File.WriteAllBytes(file, picture);
                    message.Attachments.Add(new EmailAttachment(file));
                }

                // EmailSent is raised as soon as ComposeAsync returns.
                await Email.ComposeAsync(message);
                EmailSent?.Invoke(this, EventArgs.Empty);
            }
            catch (FeatureNotSupportedException)
            {
                // A device with no mail composer is reported as a cancel, not as a failure.
                EmailCancelled?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                Logger.LogError(e);
                EmailFailed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// IAudioHook on a machine without sound output: a clip "plays" for its length (read from the
    /// header of a WAV file, else unknown and finished at once), then AudioItemFinished is raised.
    /// </summary>
    public class AudioHook : IAudioHook
    {
        /// <summary>
        /// startedAt is when the current run began, and pausedAt is the position in seconds at that
        /// moment. While playing, CurrentTime is pausedAt plus the time elapsed since startedAt.
        /// </summary>
        private DateTime startedAt;
        private double pausedAt;
        /// <summary>
        /// Numbers each run, so a finish timer acts only if no Play, Pause or Stop came after it.
        /// </summary>
        private int playId;

        public event EventHandler AudioItemFinished;

        public double Volume { get; set; } = 1;

        /// <summary>
        /// Example: paused at 12 s and then playing for 3 s gives 15.
        /// </summary>
        public double CurrentTime => IsPlaying ? pausedAt + (DateTime.UtcNow - startedAt).TotalSeconds : pausedAt;

        public bool IsPlaying { get; private set; }

        public AudioItem CurrentItem { get; private set; }

        public async Task<AudioItem> PlayAsync(string filename, string extension = null, bool loop = false)
        {
            // The file already loaded and paused goes on from where it paused.
            if (CurrentItem?.Filename != filename || IsPlaying || pausedAt == 0)
            {
                // Otherwise the item is reloaded and rewound. A call while the same file is
                // playing restarts it from zero, and so does a call for a stopped clip, whose
                // pausedAt is 0.
                await SetMediaAsync(filename);
                await GoToAsync(0);
            }

            Play();
            return CurrentItem;
        }

        public Task<AudioItem> SetMediaAsync(string filename)
        {
            CurrentItem = new AudioItem { Filename = filename, Duration = WavDuration(filename) };
            return Task.FromResult(CurrentItem);
        }

        public Task GoToAsync(double position)
        {
            // Seeking only moves the clock: the new position becomes the base and the run counts
            // from now.
            pausedAt = position;
            startedAt = DateTime.UtcNow;
            return Task.CompletedTask;
        }

        public void Play()
        {
            if (CurrentItem == null)
            {
                return;
            }

            // Plays from pausedAt, and the finish timer waits for the rest of the clip. Example: a
            // 30 s clip paused at 12 s waits 18 s. A zero duration finishes at once, and Math.Max
            // keeps the delay from going negative.
            startedAt = DateTime.UtcNow;
            IsPlaying = true;
            // The captured id tells the continuation whether it is stale. Pause, Stop and any
            // later Play raise playId, so an older timer does nothing.
            int id = ++playId;
            var remaining = Math.Max(0, CurrentItem.Duration.TotalSeconds - pausedAt);
            Task.Delay(TimeSpan.FromSeconds(remaining)).ContinueWith(_ =>
            {
                if (id == playId && IsPlaying)
                {
                    IsPlaying = false;
                    // Finishing rewinds, so the next PlayAsync starts from the beginning.
                    pausedAt = 0;
                    AudioItemFinished?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public void Stop()
        {
            playId++;
            IsPlaying = false;
            pausedAt = 0;
        }

        public void Pause()
        {
            // The position is read before IsPlaying turns false, because CurrentTime only counts
            // elapsed time while playing.
            pausedAt = CurrentTime;
            playId++;
            IsPlaying = false;
        }

        /// <summary>
        /// Reads the canonical 44-byte WAV header: the byte rate at offset 28 and the data chunk
        /// size at offset 40, both little-endian 32-bit values. Example: 1,764,000 data bytes at
        /// 176,400 bytes per second gives 10 s. A missing or unreadable file, or a zero rate, gives
        /// zero.
        /// </summary>
        private static TimeSpan WavDuration(string filename)
        {
            try
            {
                using (var reader = new BinaryReader(File.OpenRead(filename)))
                {
                    reader.BaseStream.Seek(28, SeekOrigin.Begin);
                    int byteRate = reader.ReadInt32();
                    reader.BaseStream.Seek(40, SeekOrigin.Begin);
                    int dataSize = reader.ReadInt32();
                    return byteRate > 0 ? TimeSpan.FromSeconds((double)dataSize / byteRate) : TimeSpan.Zero;
                }
            }
            catch (Exception)
            {
                return TimeSpan.Zero;
            }
        }
    }
}
