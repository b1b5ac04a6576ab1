/*
 * Builds a floating card for one AR target: a grid with an optional thumbnail, a title, an
 * optional subtitle, a footer line with distance and altitude, and a disclosure icon when the
 * target links to a page. The constructor derives all sizes once from the screen width and builds
 * the card. UpdateARTarget swaps the target and rebuilds with the same sizes. A transparent
 * overlay laid over the card catches taps and navigates to the linked page. Because a build may
 * await an image load, a build counter lets only the newest build set Content.
 */
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using Xamarin.Forms;
using System;
using MobileApp.Ui.Platform;
using MobileApp.Common.Enums;
using MobileApp.Resources;
using MobileApp.Ui.Converters;
using MobileApp.Specific.Ui;

namespace MobileApp.Ui
{
    public class ARViewElement : ContentView
    {
        /// <summary>
        /// The card is half as wide as the capped screen width.
        /// </summary>
        private const double WidthRatioFromView = 0.5;
        /// <summary>
        /// Cap on the width that the sizes are derived from, in the units ScreenWidth returns, so a
        /// large screen gets a card no wider than 200.
        /// </summary>
        private const double MaxWidthSize = 400;
        private double viewWidth;
        private double viewHeight;
        private double footerHeight;
        private double accessoryWidth;       
        private DesignStylePage currentDesignStylePage;
        private ARTarget arTarget;
        /// <summary>
        /// Incremented at the start of every BuildLayout; a build that resumes after its await and
        /// finds a higher value has been superseded and stops without touching Content.
        /// </summary>
        private int buildVersion;

        public ARViewElement(DesignStylePage designStylePage, ARTarget arTarget)
        {
            this.arTarget = arTarget;
            currentDesignStylePage = designStylePage;

            // calculate sizes to use
            var maxScreenWidth = Math.Min(DependencyService.Get<IDeviceHook>().ScreenWidth(), MaxWidthSize);
            // Example: a 360-wide screen gives viewWidth 180, viewHeight 99 and footer and
            // accessory 36. A 1024-wide screen is capped to 400, giving 200, 110 and 40. A
            // 150-wide screen gives 75 and 41.25, with the footer held at its minimum of 20.
            viewWidth = WidthRatioFromView * maxScreenWidth;
            viewHeight = 0.55 * viewWidth;
            footerHeight = Math.Max(.1 * maxScreenWidth, 20);
            // The accessory icon is drawn square, so its column width equals the footer row
            // height.
            accessoryWidth = footerHeight;

            BuildLayout();
        }

        /// <summary>
        /// Content is cleared first, so the old card disappears at once; when the new target has an
        /// image, nothing shows until its thumbnail has loaded.
        /// </summary>
        public void UpdateARTarget(ARTarget newArTarget)
        {
            // clear parent content
            Content = null;

            arTarget = newArTarget;
            BuildLayout();
        }

        /// <summary>
        /// As async void it can be started from the constructor without waiting, and the caller
        /// gets no task, so the version check below is the only guard when two builds overlap.
        /// </summary>
        private async void BuildLayout()
        {
            var version = ++buildVersion;
            // CREATE CONTAINER
            var container = new Grid {WidthRequest = viewWidth, HeightRequest = viewHeight};
            // Rows 0 and 1 split equally the space left by the fixed footer row 2; row 1 holds the
            // subtitle or, when there is none, the lower half of the title.
            container.RowDefinitions.Add(new RowDefinition {Height = new GridLength(2, GridUnitType.Star)});
            container.RowDefinitions.Add(new RowDefinition {Height = new GridLength(2, GridUnitType.Star)}); // optional level 2
            container.RowDefinitions.Add(new RowDefinition {Height = new GridLength(footerHeight)});
            // Column 0 holds the thumbnail, sized by the style's ratio of the card width; column 1
            // takes the remainder; column 2 is as wide as the accessory.
            container.ColumnDefinitions.Add(new ColumnDefinition{Width = new GridLength(currentDesignStylePage.FloatingView.ThumbnailWidthRatio * viewWidth)});
            container.ColumnDefinitions.Add(new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)});
            container.ColumnDefinitions.Add(new ColumnDefinition{Width = new GridLength(accessoryWidth)});
            container.Padding = currentDesignStylePage.FloatingView.PaddingPlatform;
            container.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.FloatingView.BackgroundColor);
            
            // CREATE TITLE
            var titleLabel = new LabelViewDefault(currentDesignStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Label =
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = DesignStyleHelper.TextSizePlatform("Large", typeof (Label)),
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.FloatingView.TitleTextColor),
                    Text = arTarget.NameTarget
                }
            };

            // CREATE SUBTITLE
            var subTitleLabel = new LabelViewDefault(currentDesignStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Label =
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,                    
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.FloatingView.SubtitleTextColor),
                    Text = arTarget.SubNameTarget
                }
            };

            // CREATE OPTIONAL
            string optionalText = "→ " + GlobalResources.Distance + " " + (arTarget.Distance < 1000 ?
                                  String.Format("{0:0} m", arTarget.Distance) : String.Format("{0:0.00} km", arTarget.Distance / 1000)) +
                         " ↥ " + GlobalResources.Altitude + " " + String.Format(" {0:0}", arTarget.Altitude) + " m";
            // The footer text shows distance in metres below 1000 and otherwise in kilometres with
            // two decimals, e.g. 850 gives 850 m and 1234 gives 1.23 km; the altitude format
            // starts with a space, so two spaces follow the altitude label.
            var descriptionLabel = new LabelViewDefault(currentDesignStylePage)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Label =
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof (Label)),
                    TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.FloatingView.OptionalTextColor),
                    Text = optionalText
                }
            };

            // CREATE IMAGE THUMB
            if (!String.IsNullOrEmpty(arTarget.Image))
            {
                // Only this branch awaits, so only here can a newer build have started in the
                // meantime.
                var image = await UiHelper.BuildImage(arTarget.Image, ExternalApi.PictureAbsolutePath(arTarget.Image), Aspect.AspectFit);
                // A later BuildLayout call has raised buildVersion, so this build is dropped and
                // cannot overwrite the newer card.
                if (version != buildVersion)
                {
                    return;
                }
                image.Margin = currentDesignStylePage.FloatingView.ThumbnailPaddingPlatform;
                // The thumbnail spans rows 0 and 1 of column 0, so the texts start at column 1 and
                // span columns 1 and 2.
                container.Children.Add(image, 0, 0);
                Grid.SetRowSpan(image, 2);
                
                container.Children.Add(titleLabel, 1, 0);
                Grid.SetColumnSpan(titleLabel, 2);
                if (!String.IsNullOrEmpty(arTarget.SubNameTarget))
                {
                    container.Children.Add(subTitleLabel, 1, 1);
                    Grid.SetColumnSpan(subTitleLabel, 2);
                }
                else
                {
                    // Without a subtitle the title takes both upper rows and stays centred in that
                    // space.
                    Grid.SetRowSpan(titleLabel, 2);
                }
            }
            else
            {
                // Without a thumbnail the title and subtitle span all three columns.
                container.Children.Add(titleLabel, 0, 0);
                Grid.SetColumnSpan(titleLabel, 3);
                if (!String.IsNullOrEmpty(arTarget.SubNameTarget))
                {
                    container.Children.Add(subTitleLabel, 0, 1);
                    Grid.SetColumnSpan(subTitleLabel, 3);
                }
                else
                {
                    Grid.SetRowSpan(titleLabel, 2);
                }
            }
            // The distance and altitude line always fills the full-width footer row.
            container.Children.Add(descriptionLabel, 0, 2);
            Grid.SetColumnSpan(descriptionLabel, 3);

            // CREATE ACCESSORY
            if (arTarget.LinkedId > 0)
            {
                var image = new ImageDefault
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = accessoryWidth,
                    WidthRequest = accessoryWidth,
                    Source = PlatformHelper.Picture("accessory_view_disclosure", DesignStyleHelper.ConvertFromHex(currentDesignStylePage.FloatingView.BackgroundColor))
                };
                // Adds a fourth column of accessory width; the icon goes from column 3 up to but
                // not including 4, across rows 0 to 2.
                container.ColumnDefinitions.Add(new ColumnDefinition{ Width = new GridLength(accessoryWidth) });
                container.Children.Add(image, 3, 4, 0, 3);
            }

            // BUILD OVERLAY BUTTON
            var tapRecognizer = new TapGestureRecognizer();
            // The handler reads the arTarget field at tap time and does nothing when there is no
            // linked page, so the overlay can be attached in every case.
            tapRecognizer.Tapped += async (sender, args) =>
            {
                if (arTarget.LinkedId > 0)
                {
                    await NavigationHelper.FindAndPushMatchingPage(arTarget.LinkedId);
                }
            };
            var overlay = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            overlay.GestureRecognizers.Add(tapRecognizer);

            // BUILD BORDER
            if (currentDesignStylePage.FloatingView.HasBorder)
            {
                // The container and the overlay share the border grid's single cell, with the
                // overlay added last so it lies on top and receives taps; the 2-unit padding shows
                // as the border line.
                var border = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStylePage.FloatingView.BorderColor),
                    Padding = 2
                };
                border.Children.Add(container);
                border.Children.Add(overlay, 0, 0);
                Content = border;
            }
            else
            {
                // Spans every column and rows 0 to 2, so it covers the text area and any added
                // accessory column.
                container.Children.Add(overlay, 0, container.ColumnDefinitions.Count, 0, 3);
                Content = container;
            }
        }
    }
}
