/*
 * Builds a tappable grid that stacks an optional border image under a foreground image in its
 * first row and puts an optional text label in a second row. A tap plays feedback and then raises
 * ButtonPressed. If a selected image is given, the foreground picture is swapped and the tap waits
 * 250 ms; otherwise the foreground image pulses in scale. The tap path finds the foreground image
 * by its position in View.Children, so it depends on the border image, when present, being added
 * first.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Extensions;
using MobileApp.Common.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Helpers;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace MobileApp.Ui.Controls;

public class AnimationImageButton
{
    /// <summary>
    /// The grid that callers place in their layout; every child and the tap gesture live on it.
    /// </summary>
    public Grid View { get; set; }
    /// <summary>
    /// Invoked only after the tap feedback has finished, because the tap handler awaits it first.
    /// </summary>
    public Action ButtonPressed { get; set; }

    public AnimationImageButton(string text, Microsoft.Maui.Graphics.Color textColor, double imageSize, string imageSource, string borderImageSource, string selectedImageSource = null)
    {
        // Row 0 is fixed at imageSize for the images and row 1 takes the remaining height for the
        // label; the single column is star-sized.
        View = new Grid
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
            RowDefinitions = { new RowDefinition { Height = new GridLength(imageSize, GridUnitType.Absolute) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } }
        };

        // Added before the foreground image, so it sits underneath in the same cell and takes
        // Children[0].
        if (borderImageSource is not null)
            View.Add(new ImageDefault
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                HeightRequest = imageSize,
                WidthRequest = imageSize,
                Source = !borderImageSource.Contains("http") ? PlatformHelper.Picture(borderImageSource) : GetImageSource(borderImageSource)
            }, 0, 0);

        // The 5-unit margin makes this image smaller than the border image drawn behind it, so the
        // border stays visible around it. imageSource is required here, since Contains is called
        // on it.
        View.Add(new ImageDefault
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Aspect = Aspect.AspectFit,
            Margin = 5,
            HeightRequest = imageSize,
            WidthRequest = imageSize,
            Source = !imageSource.Contains("http") ? PlatformHelper.Picture(imageSource) : GetImageSource(imageSource)
        }, 0, 0);

        if (text is not null)
        {
            var label = new Label
            {
                Text = text,
                TextColor = textColor,
                FontSize = DesignStyleHelper.TextSizePlatform("Medium", typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The font comes from the button font of the current design style, not from the label
            // defaults.
            UiHelper.ApplyFontFamily(label, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Button.Font);
            View.Add(label, 0, 1);
        }
        else
        {
            // With no label, the star row is removed so the grid is only as tall as the image row.
            View.RowDefinitions.RemoveAt(1);
        }

        var tapGesture = new TapGestureRecognizer();
        // The constructor arguments are captured here, so later taps always use the same border
        // and selected sources.
        tapGesture.Tapped += async (s, e) => await Pressed(borderImageSource, selectedImageSource);

        View.GestureRecognizers.Add(tapGesture);
    }

    /// <summary>
    /// Scales up to 1.5 over 150 ms and then back to 1 over 100 ms, 250 ms in total.
    /// </summary>
    private async Task Animate(int index)
    {
        await (View.Children[index] as View).ScaleTo(1.5, 150);
        await (View.Children[index] as View).ScaleTo(1, 100);
    }

    /// <summary>
    /// Scaling to 1 over 250 ms leaves the size as it is but lasts as long as Animate, so both tap
    /// paths take the same time.
    /// </summary>
    private async Task Wait(int index) => await (View.Children[index] as View).ScaleTo(1, 250);

    private async Task Pressed(string borderImageSource, string selectedImageSource)
    {
        if (selectedImageSource is not null)
        {
            // The foreground image is at index 0, or at index 1 when a border image was inserted
            // before it.
            var index = 0;

            if (borderImageSource is not null)
                index = 1;

            ((ImageDefault)View.Children[index]).Source = PlatformHelper.Picture(selectedImageSource);
            // The new picture is always resolved locally, even when the original source was an
            // http URI.
            await Wait(index);
        }
        else
        {
            // The index is worked out the same way as in the selected-image branch.
            var index = 0;

            if (borderImageSource is not null)
                index = 1;

            await Animate(index);
        }

        // Raised only after Wait or Animate has completed.
        ButtonPressed?.Invoke();
    }

    /// <summary>
    /// A null or empty path gives no image; any other path is loaded through the SVG-aware URI
    /// helper.
    /// </summary>
    private static ImageSource GetImageSource(string picturePath) => !string.IsNullOrEmpty(picturePath) ? PictureHelper.SafeUriImageSourceForSvg(picturePath) : null;
}
