/*
 * Builds a full-screen advertisement page: a cached remote image in a one-cell grid, with a close
 * icon or a countdown label overlaid in the top-right corner. Two independent paths end the page,
 * and both go through CloseAdvertisement. The first starts once the image gets its renderer and
 * waits adsWaitingTime seconds. The second is a CancellableTimer callback that counts its calls
 * and also drives the countdown text. The shared closeFired flag makes the pop and the closing
 * callback happen at most once, whichever path gets there first.
 */
using FFImageLoading.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using static MobileApp.Ui.Helper.UiHelper;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// Full image page.
    /// </summary>
    public class FullImagePage : ContentPageExtended
    {
        #region Properties

        DesignStylePage designStyleElement;
        DesignStylePage designStyleApp;

        PageBase pageBase;

        LabelViewDefault timeLabel;

        /// <summary>
        /// Seconds to wait after the image's renderer appears before closing; also the starting
        /// value of the countdown label.
        /// </summary>
        int adsWaitingTime;
        bool canUserClose;
        /// <summary>
        /// Set the first time the image's Renderer property changes, so the delayed close is
        /// scheduled once even if that property changes again.
        /// </summary>
        bool loadingImageFinished;
        
        CancellableTimer timerHook;

        /// <summary>
        /// Number of timer callbacks allowed before the page closes regardless of the image;
        /// compared against count, which the timer callback increments.
        /// </summary>
        int maxLoadingTime = 10;
        int count = 0;
        Action advertisementClosing;
        /// <summary>
        /// Guards CloseAdvertisement so that navigation and the closing callback run only for the
        /// first caller.
        /// </summary>
        bool closeFired;
        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileApp.Ui.Pages.FullImagePage"/> class.
        /// </summary>
        public FullImagePage(DesignStylePage designStyleApp, DesignStylePage designStyleElement, DataContentPageElement advertisementElement, DataContentPageElement imageElement, int adsWaitingTime, bool canUserClose, Action advertisementClosing) : base(PageAnimationType.Default, advertisementElement, designStyleElement)
        {
            // Checked before any field is set, so a null image fails construction outright instead
            // of leaving a half-built page.
            if (imageElement == null)
            {
                throw new ArgumentNullException("imageElement");
            }
            
            this.advertisementClosing = advertisementClosing;
            this.designStyleElement = designStyleElement;
            this.designStyleApp = designStyleApp;
            pageBase = new PageBase(this, true, designStyleElement);

            this.adsWaitingTime = adsWaitingTime;
            this.canUserClose = canUserClose;

            BuildLayout(imageElement);
        }

        #endregion

        #region Private methods

        void BuildLayout(DataContentPageElement element)
        {
            Grid grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyleElement.Background.BackgroundColor),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star) }
                },

                RowDefinitions = new RowDefinitionCollection {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            //image
            Aspect aspect = Aspect.AspectFill;
            // Flags are tested in order and the first true one wins; AspectFill remains when none
            // is set.
            if (designStyleElement.Image.DisplayFill)
                aspect = Aspect.Fill;
            else if (designStyleElement.Image.DisplayAspectFit)
                aspect = Aspect.AspectFit;
            else if (designStyleElement.Image.DisplayAspectFill)
                aspect = Aspect.AspectFill;

            CachedImage image = new CachedImage
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = DeviceHeight,
                WidthRequest = DeviceWidth,
                Aspect = aspect,
                Margin = designStyleElement.PaddingPlatform,
                Source = new UriImageSource
                {
                    Uri = new Uri(ExternalApi.PictureAbsolutePath(element.Image)),
                    CachingEnabled = true,
                    CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan
                },
            };

            // Xamarin.Forms raises a change of the Renderer property when a platform renderer is
            // attached to the view, which is used here as the point from which the display time is
            // measured.
            image.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Renderer")
                {
                    if (!loadingImageFinished)
                    {
                        loadingImageFinished = true;
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // The display time is converted from seconds to milliseconds; for
                            // example, a value of 5 waits 5000 ms before closing.
                            await Task.Delay(adsWaitingTime * 1000);
                            await CloseAdvertisement();
                        });
                    }
                }
            };

			//legend 
			if (!string.IsNullOrEmpty(element.Legend))
			{
				TapGestureRecognizer labeltapGestureRecognizer = new TapGestureRecognizer();
				labeltapGestureRecognizer.Tapped += (sender, args) =>
				{
					try
					{
                        // The legend is treated as a link; a malformed string makes the Uri
                        // constructor throw, which lands in the catch below.
                        TelmerixHelper.OpenUri(new Uri (element.Legend));
					}
					catch (Exception)
					{
                        // Any exception from building or opening the link is reported to the user
                        // with a generic alert instead of propagating out of the tap handler.
                        NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
					}
				};

				image.GestureRecognizers.Add(labeltapGestureRecognizer);
			}

			// All children share cell (0,0) and are layered in insertion order, so the icons and
			// label added later sit on top of the image.
			grid.Children.Add(image, 0, 0);

			// Thickness is left, top, right, bottom. The top offset adds the status bar height
			// only through DeviceOnPlatform's first argument, with 0 for the other platforms, plus
			// 5, so the icon clears the status bar.
			var margin = new Thickness(
                0,
                UiHelper.DeviceOnPlatform(DependencyService.Get<IDeviceHook>().StatusBarHeight(), 0, 0) + 5,
				5,
                0);
            int imageSize = 30;

            // When the user may close, a tappable close icon is shown and timeLabel stays null.
            // Otherwise a round icon is shown with the countdown label drawn over it.
            if (canUserClose)
            {
                //close
                ImageDefault imageClose = new ImageDefault
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Aspect = Aspect.AspectFit,
                    Margin = margin,
                    HeightRequest = imageSize,
                    WidthRequest = imageSize,
                    Source = PlatformHelper.Picture("close"),
                };

                TapGestureRecognizer closetapGestureRecognizer = new TapGestureRecognizer();
                closetapGestureRecognizer.Tapped += async (sender, args) =>
                {
                    await CloseAdvertisement();
                };

                imageClose.GestureRecognizers.Add(closetapGestureRecognizer);

                grid.Children.Add(imageClose, 0, 0);
            }
            else
            {
                //wait
                ImageDefault imageClose = new ImageDefault
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Aspect = Aspect.AspectFit,
                    Margin = margin,
                    HeightRequest = imageSize,
                    WidthRequest = imageSize,
                    Source = PlatformHelper.Picture("round"),
                };
                grid.Children.Add(imageClose, 0, 0);

                timeLabel = new LabelViewDefault(designStyleApp)
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.Transparent,
                    Padding = 0,
                    Margin = margin,
                    HeightRequest = imageSize,
                    WidthRequest = imageSize,
                };
                timeLabel.Label.BackgroundColor = Color.Transparent;
                timeLabel.Label.HorizontalTextAlignment = TextAlignment.Center;
                timeLabel.Label.VerticalTextAlignment = TextAlignment.Center;
                timeLabel.Label.HeightRequest = imageSize;
                timeLabel.Label.WidthRequest = imageSize;

                // The countdown starts at the full waiting time, and the timer callback lowers it
                // later.
                timeLabel.Label.Text = adsWaitingTime.ToString();
                timeLabel.Label.TextColor = Color.White;
                timeLabel.Label.FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label));

                grid.Children.Add(timeLabel, 0, 0);

            }

            timerHook = new CancellableTimer(
                async () =>
                {
                    count++;
                    // Closing happens on the 11th callback, when count reaches 11 and exceeds
                    // maxLoadingTime of 10, even if the image never got a renderer.
                    if (count > maxLoadingTime)
                    {
                        await CloseAdvertisement();
                    }
                    else if (timeLabel != null)
                    {
                        // Clamped at zero so the label never shows a negative number; for example,
                        // with adsWaitingTime 5 it shows 2 after 3 callbacks and 0 after 7.
                        var newCount = Math.Max(adsWaitingTime - count, 0);
                        timeLabel.Label.Text = newCount.ToString();
                    }
                }
                , 1000, 1000);

            Content = grid;
        }

        async Task CloseAdvertisement()
        {
            // The timer is stopped first so that no further callbacks reach this method after
            // closing has begun.
            timerHook?.StopTimer();
            if (!closeFired)
            {
                // The flag is set before the await, so a second call arriving while PopAsync is
                // pending skips the pop and the callback.
                closeFired = true;
                await NavigationState.NavigationPage.PopAsync(false);
                advertisementClosing?.Invoke();
                // Cleared after invoking so the callback cannot run again and the page no longer
                // holds a reference to it.
                advertisementClosing = null;
            }
        }
        #endregion

    }
}
