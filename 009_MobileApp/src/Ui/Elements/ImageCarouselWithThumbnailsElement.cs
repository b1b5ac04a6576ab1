/*
 * Shows an element's child images as a large preview next to a scrollable pane of thumbnails,
 * arranged by the page's image gallery design. The constructor builds the layout, then fills
 * ItemsSource with one ImageItem per child and selects the first; each thumbnail, created from the
 * item template, calls UpdatePreview on tap to change the selected item. When the single image
 * viewer is enabled, tapping the preview pushes a zoom page for the selected image. The static
 * current instance has to be assigned before any thumbnail is created, because thumbnail
 * construction reads it.
 */
using System.Collections.ObjectModel;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Models;
using MobileApp.DataObjects.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.Logic.Models.FrontObjects;
using MobileApp.Logic.Services;
using MobileApp.Ui.BoundControls;
using MobileApp.Ui.Containers;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Pages;
using MobileApp.Ui.TemplateSelectors;
using static Mopups.Pages.PopupPage;

namespace MobileApp.Ui.Elements;

public class ImageCarouselWithThumbnailsElement : ImageCarouselWithThumbnailsDefault
{
    /// <summary>
    /// Thumbnails read their design from the most recently built non-empty gallery through this
    /// static field.
    /// </summary>
    private static ImageCarouselWithThumbnailsElement currentInstance;
    /// <summary>
    /// Design of this gallery, used for sizes, colours and the zoom page; stays null for an empty
    /// element.
    /// </summary>
    private DesignStylePage currentdesignStylePage;
    private bool imageViewerEnabled;
    /// <summary>
    /// The gallery's items kept as a list for lookups by image id; only set when the element has
    /// children.
    /// </summary>
    private List<ImageItem> thumbnailElements;
    /// <summary>
    /// Navigation used to push the zoom page from the preview tap.
    /// </summary>
    private INavigation navigationLocal;

    /// <summary>
    /// Fallback for thumbnails whose Owner has not been set.
    /// </summary>
    public static ImageCarouselWithThumbnailsElement CurrentInstance => currentInstance;

    /// <inheritdoc />
    public ImageCarouselWithThumbnailsElement(INavigation navigation, IViewElementParent parent,
        DataContentPageElement element)
        : base(element != null
            ? element.DesignStylePageSafe()
            : LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
    {
        // This check runs after the base constructor, which already fell back to the page default
        // design for a null element.
        ArgumentNullException.ThrowIfNull(element, nameof(element));

        navigationLocal = navigation;

        //empty element
        if (element.Childs.Length == 0)
        {
            // A zero height collapses the view; returning here leaves the layout, the design and
            // the static instance untouched.
            HeightRequest = 0;
            return;
        }

        currentInstance = this;
        imageViewerEnabled = element.SingleImageViewerEnabled;
        currentdesignStylePage = element.DesignStylePageSafe();

        // BuildLayout reads imageViewerEnabled and currentdesignStylePage, so both must be
        // assigned before this call.
        this.Content = BuildLayout();

        // Each thumbnail gets this gallery as its Owner, so its taps update this gallery rather
        // than whichever was built last.
        ItemTemplate = new DataTemplate(()  =>
                new ImageCarouselThumbnail { Owner = this });
        if (element.Childs != null)
        {
            // Thumbnails are square, with both sides equal to the thumbnail pane height of the
            // design.
            var imagesList = element.Childs.Select(item =>
                new ImageItem
                {
                    ImageId = item.Id,
                    ImageUrl = item.Image,
                    Source = PictureHelper.SafeUriImageSourceForSvg(item.Image, -1, (int)HeightRequest),
                    Height = currentdesignStylePage.ImageGallery.ThumbnailsPaneHeightPlatform,
                    Width = currentdesignStylePage.ImageGallery.ThumbnailsPaneHeightPlatform,
                    DataElement = item,
                });
            var images = imagesList;
            if (images.Any())
            {
                thumbnailElements = images.ToList();
                ItemsSource = new ObservableCollection<ImageItem>(images);
                SelectedItem = images.First();
            }
        }

        //binding context so it can access commands(a.i. swipe command)
        BindingContext = this;
    }

    /// <summary>
    /// Looks up the tapped item's data element by id to build an image link cropped to the
    /// gallery's rounded height, with -1 passed as the width, and opens it in a zoom page on the
    /// preview background colour.
    /// </summary>
    private void OnImagePreviewTapped(object sender, EventArgs e)
    {
        var item = SelectedItem;

        if (item is ImageItem imageItem)
        {
            var container = new ImageContainer
            {
                FileLink = ExternalApi.PictureAbsolutePathCropWidthHeight(
                    thumbnailElements.Select(t => t.DataElement).Where(a => a.Id == imageItem.ImageId).First().Image,
                    -1, (int)Math.Round(HeightRequest))
            };

            //fullscreen pictureView with top and bottom panels visible
            var imageViewerPage = new ImageZoomPage(navigationLocal, container, imageItem?.DataElement?.Image,
                currentdesignStylePage, DesignStyleHelper.ConvertFromHex(currentdesignStylePage.ImageGallery.PreviewBackgroundColor));

            // The push is not awaited, so the handler returns before the page appears.
            navigationLocal.PushAsync(imageViewerPage);
        }
    }

    /// <summary>
    /// Top or Bottom thumbnails form a horizontal row in a vertical root; Left or Right thumbnails
    /// form a column in a horizontal root. A thumbnail pane height of 1 leaves out the preview and
    /// centres the root, so only thumbnails are shown.
    /// </summary>
    private StackLayout BuildLayout()
    {
        var isThumbnailsHorizontal = currentdesignStylePage.ImageGallery.ThumbnailsPanePosition == ImageGallerySelectorPosition.Top || currentdesignStylePage.ImageGallery.ThumbnailsPanePosition ==  ImageGallerySelectorPosition.Bottom;
        var onlyPictures = currentdesignStylePage.ImageGallery.ThumbnailsPaneHeight == 1;

        this.HorizontalOptions = LayoutOptions.Fill;

        var preview = new CachedImage
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Aspect = Aspect.AspectFit,
            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentdesignStylePage.ImageGallery.PreviewBackgroundColor),
            CacheDuration = LogicConstants.ImageCacheForPictureTimeSpan,
            LoadingPlaceholder = "loading.png",
            ErrorPlaceholder = "logo_square.png",
        };

        if (imageViewerEnabled)
        {
            var imagePreviewTapGesture = new TapGestureRecognizer();
            imagePreviewTapGesture.Tapped += OnImagePreviewTapped;
            preview.GestureRecognizers.Add(imagePreviewTapGesture);
        }

        var carouselThumbnailsContainer = new StackLayout
        {
            Orientation = isThumbnailsHorizontal ? StackOrientation.Horizontal : StackOrientation.Vertical,
            HorizontalOptions = isThumbnailsHorizontal ? LayoutOptions.Fill : LayoutOptions.Center,
            VerticalOptions = isThumbnailsHorizontal ? LayoutOptions.Center : LayoutOptions.Fill,
            Spacing = 0,
            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentdesignStylePage.ImageGallery.ThumbnailsPaneBackgroundColor),
        };

        // For example, a display height of 300 and a pane height of 80 give the preview 220 and
        // the pane 80; in the vertical case the preview width is the device width minus 80.
        if (isThumbnailsHorizontal)
        {
            preview.HeightRequest = currentdesignStylePage.ImageGallery.DisplayHeightPlatform - currentdesignStylePage.ImageGallery.ThumbnailsPaneHeightPlatform;
            carouselThumbnailsContainer.HeightRequest = currentdesignStylePage.ImageGallery.ThumbnailsPaneHeightPlatform;
        }
        else
        {
            preview.WidthRequest = UiHelper.DeviceWidth - currentdesignStylePage.ImageGallery.ThumbnailsPaneHeightPlatform;
            carouselThumbnailsContainer.WidthRequest = currentdesignStylePage.ImageGallery.ThumbnailsPaneHeightPlatform;
        }

        // These members are inherited from the base class, which keeps the preview and the
        // thumbnails container.
        this.imagePreview = preview;
        this.carouselThumbnailsContainer = carouselThumbnailsContainer;

        var rootContainer = new StackLayout
        {
            Orientation = isThumbnailsHorizontal ? StackOrientation.Vertical : StackOrientation.Horizontal,
            HorizontalOptions = onlyPictures ? LayoutOptions.Center : LayoutOptions.Fill,
            VerticalOptions = onlyPictures ? LayoutOptions.Center : LayoutOptions.Fill,
            Spacing = 0,
        };

        // The pane scrolls along its own orientation, so many thumbnails stay within the pane size
        // instead of growing the layout.
        var scrollView = new ScrollView
        {
            Orientation = isThumbnailsHorizontal ? ScrollOrientation.Horizontal : ScrollOrientation.Vertical,
            Content = this.carouselThumbnailsContainer
        };

        // Right and Bottom put the preview first; Top and Left put the thumbnails first.
        if (currentdesignStylePage.ImageGallery.ThumbnailsPanePosition == ImageGallerySelectorPosition.Right || currentdesignStylePage.ImageGallery.ThumbnailsPanePosition == ImageGallerySelectorPosition.Bottom)
        {
            if(!onlyPictures)
                rootContainer.Children.Add(imagePreview);
            rootContainer.Children.Add(scrollView);
        }
        else
        {
            rootContainer.Children.Add(scrollView);
            if(!onlyPictures)
                rootContainer.Children.Add(imagePreview);
        }

        return rootContainer;
    }

    /// <summary>
    /// Uses First, so an id matching no item throws instead of returning null; thumbnailElements is
    /// only set for a non-empty gallery.
    /// </summary>
    public void UpdatePreview(int imageId)
    {
        var preview = thumbnailElements.First(element => element.ImageId == imageId);
        if(preview != null)
        {
            SelectedItem = preview;
        }
    }

    /// <summary>
    /// Item template view for one thumbnail, bound to an ImageItem's Width, Height and Source.
    /// </summary>
    private class ImageCarouselThumbnail : ContentView
    {
        public ImageCarouselWithThumbnailsElement Owner { get; set; }

        public ImageCarouselThumbnail()
        {
            //binding to thumbnail image
            var img = new CachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill,
                CacheDuration = LogicConstants.ImageCacheForPictureTimeSpan,
                LoadingPlaceholder = "loading.png",
                ErrorPlaceholder = "logo_square.png",

            };
            img.SetBinding(WidthRequestProperty, "Width");
            img.SetBinding(HeightRequestProperty, "Height");
            img.SetBinding(Image.SourceProperty, "Source");

            //detection of tap performed on thumbnail image
            var tap = new TapGestureRecognizer();
            // The tapped image inherits the ImageItem as its binding context from the template.
            tap.Tapped += (sender, args) =>
            {
                //on tap show preview image

                var image = ((View)sender).BindingContext as ImageItem;
                if (image != null)
                {
                    (Owner ?? ImageCarouselWithThumbnailsElement.CurrentInstance).UpdatePreview(image.ImageId);
                }
            };
            img.GestureRecognizers.Add(tap);

            //**HAS BORDER HANDLED HERE
            var currentThumbnailDesign = currentInstance.currentdesignStylePage;
            if (currentThumbnailDesign.ImageGallery.ThumbnailHasBorder)
            {
                // The grid's background uses the border colour and its padding the border width,
                // so the colour shows as a frame around the image.
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentThumbnailDesign.ImageGallery.ThumbnailBorderColor),
                    Padding = currentThumbnailDesign.ImageGallery.ThumbnailBorderPlatform
                };

                grid.Children.Add(img);

                this.Content = grid;
            }
            else //has no border, just set direct image as content of this ContentView
            {
                this.Content = img;
            }
        }
    }
}
