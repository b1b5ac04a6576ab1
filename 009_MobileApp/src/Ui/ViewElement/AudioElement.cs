/*
 * Shows a player for the audio item of a page element. It downloads the file into the local
 * medias/audios folder, then builds a play/pause button with a progress bar and a current-time
 * label bound to the control's own properties. Until the download finishes, a placeholder with a
 * spinner and a status text is shown. A tag starting with onlyplayaudio skips all layout and plays
 * the file as soon as it is downloaded. The static PlaySound plays an element's sound from local
 * storage or after a download, or falls back to a built-in sound.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using MobileApp.Ui.Converters;
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using MobileApp.Specific.Ui;

namespace MobileApp.Ui.ViewElement
{
    /// <summary>
    /// Audio element.
    /// </summary>
    public class AudioElement : AudioControl
    {
        /// <summary>
        /// Created in BuildLayout; its icon is switched between play and pause by the command and
        /// reset by the finished event.
        /// </summary>
        private Button playButton;
        private DataContentPageElement element;
        /// <summary>
        /// Set only when the download completes; BuildLayout and the button command rely on it
        /// being set.
        /// </summary>
        private IAudioHook audioHook;
        /// <summary>
        /// Last path segment of ItemSource, used to find the downloaded file under medias/audios.
        /// </summary>
        private string fileName;
        /// <summary>
        /// When true, no visual layout is built and the file is played as soon as it arrives.
        /// </summary>
        private bool onlyplayaudio;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:MobileApp.Ui.ViewElement.AudioElement" /> class.
        /// </summary>
        /// <param name="element">Element.</param>
        public AudioElement(DataContentPageElement element)
        {
            if (element == null)
            {
                throw new ArgumentException("element");
            }

            // Invariant-culture prefix match, so any tag that begins with onlyplayaudio, whatever
            // follows, switches to play-only mode.
            if (element.Tags.Where(t => t.StartsWith("onlyplayaudio", StringComparison.InvariantCulture)).Count() > 0)
            {
                this.onlyplayaudio = true;
            }

            if(onlyplayaudio == false)
            {
                // Placeholder built on the main thread: with an audio path the spinner runs and
                // the text reports the download in progress; without one the spinner is hidden and
                // the text reads undefined.
                UiHelper.BeginInvokeOnMainThreadSafe(() =>
                {
                    var layout = new StackLayoutDefault
                    {
                        Orientation = StackOrientation.Vertical
                    };

                    var indicator = new ActivityIndicator
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        IsVisible = element.Audio != null,
                        IsRunning = true
                    };
                    layout.Children.Add(indicator);

                    var titleLabel = new LabelViewDefault(this.element.DesignStylePageSafe())
                    {
                        Label =
                        {
                            Text = element.Audio == null ? GlobalResources.Undefined : GlobalResources.AudioFileDownloadInProgress
                        }
                    };
                    titleLabel.Label.VerticalOptions = LayoutOptions.Center;
                    layout.Children.Add(titleLabel);

                    Content = layout;
                });
            }

            // With no audio path there is nothing to download; the element keeps its placeholder,
            // or stays empty in play-only mode.
            if (element.Audio == null)
            {
                return;
            }
            
            this.element = element;
            ItemSource = element.Audio;
            // Binding to itself lets the bindings created in BuildLayout resolve Progress,
            // CurrentTime and Duration on this control.
            BindingContext = this;
            var downloader = new MediaDownloader();
            downloader.OnFileDownloaded += (sender, args) =>
                                               {
                                                   // The hook is fetched only once the file is local;
                                                   // if the platform provides none, the handler stops
                                                   // and the placeholder stays.
                                                   audioHook = DependencyService.Get<IAudioHook>();
                                                   if (audioHook == null)
                                                   {
                                                       return;
                                                   }
                                                   fileName = ItemSource;
                                                   // Example: media/audio/song.mp3 becomes song.mp3,
                                                   // the name under which the file is then looked up in
                                                   // medias/audios.
                                                   if (!string.IsNullOrEmpty(ItemSource) && ItemSource.Contains("/"))
                                                   {
                                                       fileName = ItemSource.Substring(ItemSource.LastIndexOf("/", StringComparison.Ordinal) + 1);
                                                   }

                                                   // Normal mode replaces the placeholder with the
                                                   // player; play-only mode starts playback at once
                                                   // without awaiting it.
                                                   if(onlyplayaudio == false) {
                                                       BuildLayout();
                                                   }else {
                                                       var fileSystemHook = DependencyService.Get<IFileSystemHook>();
                                                       audioHook.PlayAsync(fileSystemHook.LocalBaseFolder(Path.Combine("medias", "audios", fileName)));
                                                       return;
                                                   }
                                               };
            // Download errors are swallowed, so the placeholder with its spinner remains on
            // screen.
            downloader.OnFileError += (sender, e) => {};
            
            // The download is started from a main-thread callback into medias/audios, and the
            // constructor returns before it completes.
            UiHelper.BeginInvokeOnMainThreadSafe(async () => {
                await downloader.DownloadAudioFileAsync(ItemSource, Path.Combine("medias", "audios"));
            });
        }

        private void BuildLayout()
        {
            var designStyle = element.DesignStylePageSafe();
            var itemBackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.Background.BackgroundColor);
            // The counters start at zero, so the bound bar and label show a fresh state.
            CurrentTime = 0;
            Progress = 0;
            Duration = 0;

            // When an item finishes, the icon goes back to play and the time and progress return
            // to zero.
            audioHook.AudioItemFinished += (o, e) =>
                                                                           {
                                                                               playButton.ImageSource = PlatformHelper.Picture("play", "play", "play_wp", itemBackgroundColor);
                                                                               CurrentTime = 0;
                                                                               Progress = 0;
                                                                           };

            playButton = new ButtonExtended
            {
                HeightRequest = SpecificUiConstants.ButtonHeight,
                WidthRequest = SpecificUiConstants.ButtonHeight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                ImageSource = PlatformHelper.Picture("play", "play", "play_wp", itemBackgroundColor),
                IsTransparent = true,
                Command = new Command(() =>
                                          {
                                              // A press while playing pauses and restores the play
                                              // icon; otherwise the icon switches to pause before
                                              // playback starts.
                                              if (audioHook.IsPlaying)
                                              {
                                                  playButton.ImageSource = PlatformHelper.Picture("play", "play", "play_wp", itemBackgroundColor);
                                                  audioHook.Pause();
                                                  return;
                                              }

                                              playButton.ImageSource = PlatformHelper.Picture("pause", "pause", "pause_wp", itemBackgroundColor);

                                              var fileSystemHook = DependencyService.Get<IFileSystemHook>();
                                              // Plays the local copy; the continuation logs and
                                              // stops when the task faulted or was cancelled,
                                              // otherwise it pushes the item's duration and
                                              // current position to the bound properties on the
                                              // main thread.
                                              audioHook.PlayAsync(fileSystemHook.LocalBaseFolder(Path.Combine("medias", "audios", fileName))).ContinueWith(mediaTask =>
                                              {
                                                  if (mediaTask.Status != TaskStatus.RanToCompletion)
                                                  {
                                                      Logic.Logger.LogError(mediaTask.Exception);
                                                      return;
                                                  }
                                                  var audioItem = mediaTask.Result;
                                                  UiHelper.BeginInvokeOnMainThreadSafe(() =>
                                                  {
                                                      Duration = audioItem.Duration.TotalSeconds;
                                                      CurrentTime = audioHook.CurrentTime;
                                                  });
                                              });
                   
                                              // Polls once per second; returning false ends the
                                              // timer as soon as IsPlaying is false, including on
                                              // the first tick if playback has not yet begun, and
                                              // a later press starts a new timer.
                                              Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                                                                                             {
                                                                                                 if (!audioHook.IsPlaying)
                                                                                                 {
                                                                                                     return false;
                                                                                                 }
                   
                                                                                                 CurrentTime = audioHook.CurrentTime;
                                                                                                 Duration = audioHook.CurrentItem.Duration.TotalSeconds;
                                                                                                 return true;
                                                                                             });
                                          })
            };

            // The bar is white on a background with luminosity below 0.6 and black otherwise, e.g.
            // a background of 0.2 gets white, so the bar stays visible.
            var progressBar = new ProgressBar
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = itemBackgroundColor.Luminosity < 0.6 ? Color.White : Color.Black,
                HeightRequest = 5
            };
            progressBar.SetBinding(ProgressBar.ProgressProperty, "Progress");

            var currentTimeLabel = new LabelViewDefault(element.DesignStylePageSafe())
            {
                Label =
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "0.0"
                }
            };
            // TimeConverter formats the CurrentTime seconds for display; the initial 0.0 shows
            // until the binding updates it.
            currentTimeLabel.Label.SetBinding(Label.TextProperty, "CurrentTime", converter: new TimeConverter());

            var durationlabel = new LabelViewDefault(element.DesignStylePageSafe())
            {
                Label =
                                    {
                                        HorizontalTextAlignment = TextAlignment.Center,
                                        Text = "0.0"
                                    }
            };
            durationlabel.Label.SetBinding(Label.TextProperty, "Duration");

            // Column widths of 0.1 and 1 star give the button 1/11 of the width, about 9%, and the
            // rest goes to the bar in row 0 and the time label in row 1.
            var layer = new Grid
            {
                Padding = designStyle.PaddingPlatform,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = new ColumnDefinitionCollection
                                                  {
                                                      new ColumnDefinition {Width = new GridLength(0.1, GridUnitType.Star)},
                                                      new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions = new RowDefinitionCollection
                                               {
                                                   new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                                                   new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
                }
            };

            // The button spans both rows of column 0.
            layer.Children.Add(playButton, 0, 1, 0, 2);
            layer.Children.Add(progressBar, 1, 0);
            layer.Children.Add(currentTimeLabel, 1, 1);

            // Applied through a main-thread invoke, so the switch to the player happens on the UI
            // thread whichever thread raised the download event.
            UiHelper.BeginInvokeOnMainThreadSafe(() =>
                                                 {
                                                     BackgroundColor = itemBackgroundColor;
                                                     HeightRequest = 100;
                                                     HorizontalOptions = LayoutOptions.FillAndExpand;
                                                     VerticalOptions = LayoutOptions.CenterAndExpand;
                                                     Content = layer;
                                                 });
        }

        /// <summary>
        /// Plays a sound for an element: its own audio file when stored locally, or after a
        /// download when online. It plays the built-in sound when the element has no audio, the
        /// device is offline, or the download fails.
        /// </summary>
        public static async Task PlaySound(DataContentPageElement audioElement)
        {
            var audioHook = DependencyService.Get<IAudioHook>();
            var fsHook = DependencyService.Get<IFileSystemHook>();
            string audioFileName = null;
            string localBaseFolder = null;
            // The built-in sound is named as an Android raw resource on Android and as a wav file
            // on other platforms.
            string originalSoundFile = Device.RuntimePlatform == Device.Android ? "RAW_poi_sound" : "poi_sound.wav";
            string customSoundFile = null;

            if (audioElement != null && !string.IsNullOrEmpty(audioElement.Audio))
            {
                audioFileName = audioElement.Audio;
                if (!string.IsNullOrEmpty(audioElement.Audio) && audioElement.Audio.Contains("/"))
                {
                    audioFileName = audioElement.Audio.Substring(audioElement.Audio.LastIndexOf("/", StringComparison.Ordinal) + 1);
                }

                localBaseFolder = fsHook.LocalBaseFolder(Path.Combine("medias", "audios"));
                customSoundFile = Path.Combine(localBaseFolder, audioFileName);

                // The file is already local, so it is played directly and awaited.
                if (fsHook.Exists(localBaseFolder, audioFileName))
                {
                    await audioHook.PlayAsync(customSoundFile);
                }
                else if(Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    var downloader = new MediaDownloader();
                    downloader.OnFileDownloaded += async (s, e) =>
                        {
                            await audioHook.PlayAsync(customSoundFile);
                        };
                    downloader.OnFileError += async (sender, args) =>
                        {
                            await audioHook.PlayAsync(originalSoundFile);
                        };
                    // The download is not awaited, so in this branch the method returns before any
                    // sound plays; playback happens in the event handlers above.
                    downloader.DownloadAudioFile(audioElement.Audio, Path.Combine("medias", "audios"));
                }
                else
                {
                    await audioHook.PlayAsync(originalSoundFile);
                }
            }
            else
            {
                await audioHook.PlayAsync(originalSoundFile);
            }
        }
    }
}
