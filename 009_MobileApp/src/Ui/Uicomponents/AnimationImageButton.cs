/*
 * Builds a tappable image button as a Grid. Row 0, fixed at imageSize, stacks an optional border
 * image under the main image in the same cell, and the optional row 1 holds a caption. Images are
 * XamSvg SvgImage controls when imageSource ends in ".svg", and otherwise bitmaps loaded from a
 * URL or from PlatformHelper.Picture. A tap runs Pressed, which either swaps in the selected image
 * and pauses or plays a scale pop, then invokes ButtonPressed.
 */
using MobileApp.Logic;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using System;
using System.Threading.Tasks;
using XamSvg.Shared.Cross;
using XamSvg.XamForms;
using static Xamarin.Forms.ViewExtensions;

using Application = Xamarin.Forms.Application;
using Aspect = Xamarin.Forms.Aspect;
using ColumnDefinition = Xamarin.Forms.ColumnDefinition;
using ColumnDefinitionCollection = Xamarin.Forms.ColumnDefinitionCollection;
using DefaultView = MobileApp.Ui.DefaultView;
using Grid = Xamarin.Forms.Grid;
using GridLength = Xamarin.Forms.GridLength;
using GridUnitType = Xamarin.Forms.GridUnitType;
using Image = Xamarin.Forms.Image;
using ImageSource = Xamarin.Forms.ImageSource;
using Label = Xamarin.Forms.Label;
using LayoutOptions = Xamarin.Forms.LayoutOptions;
using RowDefinition = Xamarin.Forms.RowDefinition;
using RowDefinitionCollection = Xamarin.Forms.RowDefinitionCollection;
using TextAlignment = Xamarin.Forms.TextAlignment;
using TapGestureRecognizer = Xamarin.Forms.TapGestureRecognizer;
using Thickness = Xamarin.Forms.Thickness;
using UriImageSource = Xamarin.Forms.UriImageSource;
using View = Xamarin.Forms.View;
using VisualElement = Xamarin.Forms.VisualElement;

namespace MobileApp.Ui.Uicomponents
{

    public class AnimationImageButton
    {
        /// <summary>
        /// Child order is fixed by the constructor: the border image at index 0 if given, then the
        /// main image, then the label; Pressed relies on this order.
        /// </summary>
        public Grid View { get; set; }

        /// <summary>
        /// Invoked only after the press animation has finished; it may be null.
        /// </summary>
        public Action ButtonPressed { get; set; }

        /// <summary>
        /// imageSource must not be null, since EndsWith is called on it; text, borderImageSource
        /// and selectedImageSource may be null.
        /// </summary>
        public AnimationImageButton(string text, Xamarin.Forms.Color textColor, double imageSize, string imageSource, string borderImageSource = null, string selectedImageSource = null)
        {
            // Auto-width single column; row 0 is exactly imageSize high, and row 1 sizes to the
            // label.
            View = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) }
                },
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition{ Height = new GridLength(imageSize, GridUnitType.Absolute) },
                    new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto) }
                }
            };

            // The control type is chosen from imageSource alone, and the border image is built as
            // the same kind; "star.svg" becomes an SvgImage with the path "res:images.star".
            if (imageSource.EndsWith(".svg"))
            {
                if (borderImageSource != null)
                {
                    var borderImage = new SvgImage() { Svg = GetSvgImagePath(borderImageSource), HeightRequest = imageSize, WidthRequest = imageSize, FillMode = SvgFillMode.Original };
                    View.Children.Add(borderImage, 0, 0);
                }

                var image = new SvgImage() { Svg = GetSvgImagePath(imageSource), HeightRequest = imageSize, WidthRequest = imageSize, FillMode = SvgFillMode.Original, Margin = new Thickness(5) };
                View.Children.Add(image, 0, 0);
                // SvgImage raises its own Clicked event, and this handler runs Pressed just like
                // the grid tap does.
                image.Clicked += async (s, e) =>
                {
                    await Pressed(borderImageSource, selectedImageSource);
                };
            }
            else
            {
                if (borderImageSource != null)
                {
                    // A source containing "http" anywhere is loaded as a cached URI image; any
                    // other name goes through PlatformHelper.Picture.
                    var borderImage = new DefaultView.ImageDefault { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Aspect = Aspect.AspectFit, HeightRequest = imageSize, WidthRequest = imageSize, Source = borderImageSource.Contains("http") ? GetImageSource(borderImageSource) : PlatformHelper.Picture(borderImageSource) };
                    View.Children.Add(borderImage, 0, 0);
                }

                // The 5-unit margin insets the main image inside a border image of the same size.
                var image = new DefaultView.ImageDefault { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Aspect = Aspect.AspectFit, Margin = new Thickness(5), HeightRequest = imageSize, WidthRequest = imageSize, Source = imageSource.Contains("http") ? GetImageSource(imageSource) : PlatformHelper.Picture(imageSource) };
                View.Children.Add(image, 0, 0);
            }

            if (text != null)
            {
                var labelText = new Label
                {
                    Text = text,
                    TextColor = textColor,
                    FontSize = Common.ApiContainer.DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                // Uses the font of the default button in the current design style, so captions
                // match other buttons.
                UiHelper.ApplyFontFamily(labelText, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Button.Font);

                View.Children.Add(labelText, 0, 1);
            }
            else
            {
                // Without text the caption row is removed, leaving the grid with only the image
                // row.
                View.RowDefinitions.RemoveAt(1);
            }

            var gestureRecognizer = new TapGestureRecognizer();
            gestureRecognizer.Tapped += async (sender, args) =>
            {
                await Pressed(borderImageSource, selectedImageSource);
            };

            View.GestureRecognizers.Add(gestureRecognizer);
        }

        /// <summary>
        /// Scales the child up to 1.5 over 150 ms and back to 1 over 100 ms, a 250 ms pop.
        /// </summary>
        private async Task Animate(int index)
        {
            await (View.Children[index] as VisualElement).ScaleTo(1.5, 150);
            await (View.Children[index] as VisualElement).ScaleTo(1, 100);
        }

        private async Task Wait(int index)
        {
            // The child is normally already at scale 1, so in practice this is a 250 ms pause that
            // keeps the selected image visible before ButtonPressed runs.
            await (View.Children[index] as VisualElement).ScaleTo(1, 250);
        }

        /// <summary>
        /// The main image sits at index 1 when a border image exists and at index 0 otherwise; with
        /// a border image given, the children are border, image, label, and the offset is 1.
        /// </summary>
        private async Task Pressed(string borderImageSource, string selectedImageSource)
        {
            if (selectedImageSource != null)
            {
                int offset = 0;
                if (borderImageSource != null)
                {
                    ++offset;
                }

                // The selected image replaces the main image's source and is not restored here; an
                // .svg name is converted through GetSvgImagePath, and any other name is loaded
                // through PlatformHelper.Picture.
                if (selectedImageSource.EndsWith(".svg"))
                {
                    (View.Children[offset] as SvgImage).Svg = GetSvgImagePath(selectedImageSource);
                    await Wait(offset);
                }
                else
                {
                    (View.Children[offset] as DefaultView.ImageDefault).Source = PlatformHelper.Picture(selectedImageSource);
                    await Wait(offset);
                }
            }
            else
            {
                int offset = 0;
                if (borderImageSource != null)
                {
                    ++offset;
                }

                await Animate(offset);
            }

            // Runs after the animation has been awaited, so the callback follows the visual
            // feedback.
            ButtonPressed?.Invoke();
        }

        private string GetSvgImagePath(string svgImageName)
        {
            // Cuts the name at the first ".svg" and prefixes "res:images.", so "home.svg" becomes
            // "res:images.home".
            return "res:images." + svgImageName.Substring(0, svgImageName.IndexOf(".svg"));
        }

        private ImageSource GetImageSource(string picturePath)
        {
            // Null or empty paths give null; any other path must be an absolute URI, or new Uri
            // throws. Downloaded images are cached for
            // LogicConstants.ImageCacheForPictureTimeSpan.
            if (!string.IsNullOrEmpty(picturePath))
            {
                return new UriImageSource()
                {
                    Uri = new Uri(picturePath),
                    CachingEnabled = true,
                    CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan
                };
            }

            return null;
        }
    }
}
