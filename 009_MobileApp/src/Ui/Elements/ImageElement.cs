/*
 * Shows one element image in a view sized by the parent's maximal width and the page's image
 * design, with an optional tap that opens a zoom page on the full image. The constructor requires
 * a parent and an element; an element without an image gives an empty view.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic.Services;
using MobileApp.Ui.Containers;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Pages;

namespace MobileApp.Ui.Elements;

/// <summary>
///     view element for image
/// </summary>
public class ImageElement : ContentView
{
    private IViewElementParent parent;
    private INavigation navigation;
    private DesignStylePage designStylePage;

    /// <inheritdoc />
    public ImageElement(INavigation navigation, IViewElementParent parent, DataContentPageElement element)
    {
        ArgumentNullException.ThrowIfNull(parent, nameof(parent));
        ArgumentNullException.ThrowIfNull(element, nameof(element));

        this.navigation = navigation;
        designStylePage = element.DesignStylePageSafe();

        // An element without an image returns here with no content or size set.
        if (string.IsNullOrEmpty(element.Image)) return;
        this.parent = parent;

        BuildLayout(element);
    }

    private void BuildLayout(DataContentPageElement element)
    {
        var deviceWidth = UiHelper.DeviceWidth;

        // The source is cropped to the device width rounded to a whole number, for example 392.7
        // becomes 393.
        var image = UiHelper.BuildImage(element.Image,
            ExternalApi.PictureAbsolutePathCropWidth(element.Image, (int)Math.Round(deviceWidth)), Aspect.AspectFit);

        HorizontalOptions = LayoutOptions.Fill;
        VerticalOptions = LayoutOptions.Start;
        HeightRequest = element.DesignStylePageSafe().Image.DisplayHeightPlatform;
        WidthRequest = parent.MaximalWidth();
        BackgroundColor = DesignStyleHelper.ConvertFromHex(element.DesignStylePageSafe().Image.BackgroundColor);
        Padding = element.DesignStylePageSafe().PaddingPlatform;


        if (element.SingleImageViewerEnabled)
        {
            var tap = new TapGestureRecognizer();
            // The zoom page gets the uncropped image path and the image design's background
            // colour.
            tap.Tapped += (sender, args) =>
                navigation.PushAsync(new ImageZoomPage(navigation, new ImageContainer
                {
                    FileLink = ExternalApi.PictureAbsolutePath(element.Image)
                }, element.Image, designStylePage, DesignStyleHelper.ConvertFromHex(designStylePage.Image.BackgroundColor)));
            image.GestureRecognizers.Add(tap);
        }


        Content = image;
    }
}
