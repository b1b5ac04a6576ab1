/*
 * Shows a page element's audio, either as a small player or, when any of the element's tags starts
 * with "onlyplayaudio", as playback with no player UI. In player mode it first shows a placeholder
 * with a spinner and a download message. It then downloads the file into medias/audios and, once
 * the download finishes, replaces the placeholder with a play/pause button, a progress bar and a
 * time label bound to its own bindable properties. A dispatcher timer created on each play polls
 * the audio hook every second, and it is stopped when the view loses its parent. The static
 * PlaySound plays an element's audio, or falls back to a bundled sound.
 */
#region

using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.Logic.Services;
using MobileApp.Ui.Converters;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Helpers;
using MobileApp.Translations;
using MobileApp.PlatformsHooks;
using Application = Microsoft.Maui.Controls.Application;

#endregion

namespace MobileApp.Ui.Elements;

public class AudioElement : ContentView
{
    #region Members

    /// <summary>
    /// Holds the element's audio reference. It is set once from element.Audio, and the local file
    /// name is taken from its last '/' segment.
    /// </summary>
    public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(propertyName: nameof(ItemSource), returnType: typeof(string), declaringType: typeof(AudioElement), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Playback position in seconds. Assigning it through the CLR setter also recomputes Progress.
    /// </summary>
    public static readonly BindableProperty CurrentTimeProperty = BindableProperty.Create(propertyName: nameof(CurrentTime), returnType: typeof(double), declaringType: typeof(AudioElement), defaultValue: (double)0, defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty DurationProperty = BindableProperty.Create(propertyName: nameof(Duration), returnType: typeof(double), declaringType: typeof(AudioElement), defaultValue: (double)0, defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Fraction of playback done, normally 0 to 1, shown by the progress bar.
    /// </summary>
    public static readonly BindableProperty ProgressProperty = BindableProperty.Create(propertyName: nameof(Progress), returnType: typeof(double), declaringType: typeof(AudioElement), defaultValue: (double)0, defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Height of the player. It also sets the play button's right margin: (100 - 50) / 2 = 25.
    /// </summary>
    private const int AudioControlHeight = 100;
    /// <summary>
    /// Set the first time the parent is cleared, so later clears return before base.OnParentSet
    /// runs again.
    /// </summary>
    private bool isDestroyed;
    private ImageButton playButton;
    private readonly DataContentPageElement element;
    private IAudioHook audioHook;
    private string fileName;
    private readonly bool onlyplayaudio;
    /// <summary>
    /// At most one timer is kept; each press of play stops and replaces it.
    /// </summary>
    private IDispatcherTimer timer;

    #endregion

    #region Properties

    public string ItemSource
    {
        get => (string)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    public double CurrentTime
    {
        get => (double)GetValue(CurrentTimeProperty);
        set
        {
            SetValue(CurrentTimeProperty, value);
            // Progress is CurrentTime / Duration, for example 30 / 120 = 0.25. While Duration is
            // 0, a value of 0 gives NaN and any other value gives infinity.
            SetValue(ProgressProperty, value / Duration);
        }
    }

    public double Duration
    {
        get => (double)GetValue(DurationProperty);
        set => SetValue(DurationProperty, value);
    }

    public double Progress
    {
        get
        {
            var d = (double)GetValue(ProgressProperty);
            // NaN comes from 0 / 0 in the CurrentTime setter, so readers get the default 0
            // instead.
            return double.IsNaN(d) ? (double)ProgressProperty.DefaultValue : d;
        }
        set => SetValue(ProgressProperty, value);
    }

    #endregion

    #region Constructors and Destructor

    public AudioElement(INavigation navigation, DataContentPageElement element)
    {
        if (element == null)
        {
            // A null element is rejected before any state is stored.
            throw new ArgumentException(nameof(element));
        }
        this.element = element;

        // The prefix match uses the invariant culture and is case-sensitive.
        if (this.element.Tags.Where(t => t.StartsWith("onlyplayaudio", StringComparison.InvariantCulture)).Any())
        {
            onlyplayaudio = true;
        }

        if (!onlyplayaudio)
        {
            // The placeholder is built on the main thread. Without audio the spinner is hidden and
            // the label shows the undefined text.
            UiHelper.BeginInvokeOnMainThreadSafe(() =>
            {
                var layer = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                    },
                    RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } }
                };

                layer.Add(new ActivityIndicator() { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, IsVisible = this.element.Audio != null,  IsRunning= true}, column: 0, row: 0);
                layer.Add(new LabelDefault(this.element.DesignStylePageSafe())
                {
                    Text = this.element.Audio == null ? GlobalResources.Undefined : GlobalResources.AudioFileDownloadInProgress,
                    VerticalOptions = LayoutOptions.Center
                }, column: 1, row: 0);

                Content = layer;
            });
        }

        // Without audio the view keeps its placeholder and no download starts.
        if (this.element.Audio == null)
        {
            return;
        }

        ItemSource = this.element.Audio;
        // Makes the bindings created in BuildLayout resolve against this view's own properties.
        BindingContext = this;
        var downloader = new MediaDownloader();
        downloader.OnFileDownloaded += (sender, args) =>
        {
            // The hook is resolved only after the download. If none is registered, the placeholder
            // stays.
            audioHook = DependencyService.Get<IAudioHook>();
            if (audioHook == null)
            {
                return;
            }

            // For example, "a/b/track.mp3" becomes "track.mp3", the name the file has under
            // medias/audios.
            fileName = ItemSource;
            if (!string.IsNullOrEmpty(ItemSource) && ItemSource.Contains('/'))
            {
                fileName = ItemSource.Substring(ItemSource.LastIndexOf('/') + 1);
            }

            if (!onlyplayaudio)
            {
                BuildLayout();
            }
            else
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    await audioHook.PlayAsync(DependencyService.Get<IFileSystemHook>().LocalBaseFolder(System.IO.Path.Combine("medias", "audios", fileName)));
                });
            }
        };

        // Download errors are swallowed, which leaves the placeholder in place.
        downloader.OnFileError += (sender, e) =>
        {
            return;
        };

        // The download runs from the main thread; its completion handler above builds the player
        // or plays the file.
        UiHelper.BeginInvokeOnMainThreadSafe(async () =>
        {
            await downloader.DownloadAudioFileAsync(ItemSource, System.IO.Path.Combine(path1: "medias", path2: "audios"));
        });
    }

    /// <summary>
    /// When the view is detached, the polling timer is stopped so it no longer reads the audio
    /// hook.
    /// </summary>
    protected override void OnParentSet()
    {
        if (Parent == null)
        {
            if (isDestroyed)
            {
                return;
            }

            isDestroyed = true;
        }

        base.OnParentSet();

        if (Parent == null && timer != null)
        {
            timer.Stop();
            timer = null;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Runs after a successful download in player mode. It resets the bound values, wires the
    /// finish handler and the controls, then swaps Content on the main thread.
    /// </summary>
    private void BuildLayout()
    {
        var backgroundColor = element.DesignStylePageSafe().Background.BackgroundColor.ConvertFromHex();
        CurrentTime = 0;
        Progress = 0;
        Duration = 0;
        // When playback ends, the play icon and the bound position are reset.
        audioHook.AudioItemFinished += (o, e) =>
        {
            playButton.Source = PlatformHelper.Picture("play", backgroundColor);
            CurrentTime = 0;
            Progress = 0;
        };

        playButton = new ImageButton()
        {
            HeightRequest = 50,
            WidthRequest = 50,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            BackgroundColor = Colors.Transparent,
            Source = PlatformHelper.Picture("play", backgroundColor),
            Aspect = Aspect.AspectFit,
            Command = new Command(() =>
                          {
                              // The button toggles playback. While playing, a press pauses and
                              // shows the play icon; otherwise playback starts.
                              if (audioHook.IsPlaying)
                              {
                                  playButton.Source = PlatformHelper.Picture("play", backgroundColor);

                                  audioHook.Pause();
                                  return;
                              }

                              UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                              {
                                  playButton.Source = PlatformHelper.Picture("pause", backgroundColor);
                                  // The continuation runs on the captured synchronization context.
                                  // A failed or cancelled play is logged and leaves Duration
                                  // unchanged; a successful one sets Duration from the returned
                                  // item.
                                  await audioHook.PlayAsync(DependencyService.Get<IFileSystemHook>().LocalBaseFolder(System.IO.Path.Combine("medias", "audios", fileName))).ContinueWith(mediaTask =>
                                  {
                                      if (mediaTask.Status != TaskStatus.RanToCompletion)
                                      {
                                          Logger.LogError(mediaTask.Exception);
                                          return;
                                      }
                                      var fileItem = mediaTask.Result;
                                      Duration = fileItem.Duration.TotalSeconds;
                                      CurrentTime = audioHook.CurrentTime;
                                  }, TaskScheduler.FromCurrentSynchronizationContext());

                                  // Stopping the old timer first keeps a single timer ticking
                                  // after repeated presses.
                                  timer?.Stop();
                                  timer = Application.Current.Dispatcher.CreateTimer();
                                  timer.Interval = TimeSpan.FromSeconds(1);
                                  timer.Tick += (s, e) =>
                                  {
                                      // Ticks while paused change nothing, so the shown time
                                      // freezes.
                                      if (!audioHook.IsPlaying)
                                      {
                                          return;
                                      }

                                      CurrentTime = audioHook.CurrentTime;
                                      Duration = audioHook.CurrentItem.Duration.TotalSeconds;
                                  };
                                  timer.Start();
                              });
                          })
        };

        // Uses the fixed 50 height to centre the button inside the 100-high control.
        playButton.Margin = new Thickness(0, 0, (AudioControlHeight - playButton.HeightRequest) / 2, 0);

        // Picks a contrasting bar colour: a background luminosity below 0.6 gives white, otherwise
        // black.
        var progressBar = new ProgressBar { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.End, BackgroundColor = backgroundColor.GetLuminosity() < 0.6 ? Colors.White : Colors.Black, HeightRequest = 5 };
        progressBar.SetBinding(ProgressBar.ProgressProperty, "Progress");

        var currentTime = new LabelDefault(element.DesignStylePageSafe()) { HorizontalTextAlignment = TextAlignment.Center, Text = "0.0" };
        // TimeConverter turns the seconds value into the label's text.
        currentTime.SetBinding(Label.TextProperty, nameof(CurrentTime), converter: new TimeConverter());

        var duration = new LabelDefault(element.DesignStylePageSafe()){ HorizontalTextAlignment = TextAlignment.Center, Text = "0.0" };
        duration.SetBinding(Label.TextProperty, nameof(Duration));

        var layer = new Grid
        {
            Padding = element.DesignStylePageSafe().PaddingPlatform,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
            },
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
            },
            Margin = new Thickness(10, 0)
        };
        // The play button sits in the left star column across both rows. The progress bar and the
        // time label stack in the auto column.
        layer.AddWithSpan(playButton, 0, 0, 2, 1);
        layer.Add(progressBar, 1, 0);
        layer.Add(currentTime, 1, 1);

        // The view's own layout properties and Content are changed on the main thread.
        UiHelper.BeginInvokeOnMainThreadSafe(() =>
        {
            BackgroundColor = backgroundColor;
            HeightRequest = AudioControlHeight;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Center;
            Content = layer;
        });
    }

    /// <summary>
    /// Plays the element's own audio when it can. Otherwise it plays a bundled fallback sound.
    /// </summary>
    public static async Task PlaySound(DataContentPageElement audioElement)
    {
        var audioHook = DependencyService.Get<IAudioHook>();
        var fileSystem = DependencyService.Get<IFileSystemHook>();

        string fileName = null;
        string localDirectory = null;
        // The fallback resource is named differently on Android and on other platforms.
        var originalSoundFile = LogicHelper.IsCurrentPlatformAndroid ? "RAW_poi_sound" : "poi_sound.wav";
        string customSoundFile = null;

        if (audioElement != null && !string.IsNullOrEmpty(audioElement.Audio))
        {
            fileName = audioElement.Audio;
            if (!string.IsNullOrEmpty(audioElement.Audio) && audioElement.Audio.Contains('/'))
            {
                fileName = audioElement.Audio.Substring(audioElement.Audio.LastIndexOf('/') + 1);
            }
            localDirectory = fileSystem.LocalBaseFolder(System.IO.Path.Combine("medias", "audios"));
            customSoundFile = System.IO.Path.Combine(localDirectory, fileName);

            // A file already stored locally is played directly. Otherwise it is downloaded when
            // the device has network access, and without access the fallback plays.
            if (fileSystem.Exists(localDirectory, fileName))
            {
                await audioHook.PlayAsync(customSoundFile);
            }
            else
            {
                if (TelmerixHelper.HasDeviceNetworkAccess())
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
                    // This call is not awaited, so PlaySound can return before the sound
                    // (downloaded or fallback) starts.
                    downloader.DownloadAudioFile(audioElement.Audio, System.IO.Path.Combine("medias", "audios"));
                }
                else
                {
                    await audioHook.PlayAsync(originalSoundFile);
                }
            }
        }
        else
        {
            // A null element or an empty audio value plays the fallback.
            await audioHook.PlayAsync(originalSoundFile);
        }
    }
    #endregion

}
