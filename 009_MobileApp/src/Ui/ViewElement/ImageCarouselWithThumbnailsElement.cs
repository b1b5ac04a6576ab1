/*
 * Shows a gallery made of one large preview image and a scrollable strip of square thumbnails,
 * placed on one side of the preview as the page's design style says. The constructor records the
 * newest gallery in a static field, reads the style, and builds the layout. It then turns each
 * child element into an ImageItem, which a private thumbnail view renders through bindings.
 * Tapping a thumbnail calls UpdatePreview on its gallery to change the selection. When the single
 * image viewer is enabled, tapping the preview opens a full-screen carousel of all images,
 * starting at the selected one.
 */
using FFImageLoading.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.DataObjects.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Pages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace MobileApp.Ui.ViewElement
{
    public class ImageCarouselWithThumbnailsElement : ImageCarouselWithThumbnailsDefault
    {
        /// <summary>
        /// Most recently constructed gallery that had at least one child; thumbnails read it while
        /// they are being created, so it has to be set before the item template and items source
        /// are assigned.
        /// </summary>
        private static ImageCarouselWithThumbnailsElement currentInstance;

        /// <summary>
        /// A gallery built without children never replaces the value returned here.
        /// </summary>
        public static ImageCarouselWithThumbnailsElement CurrentInstance
        {
            get { return ImageCarouselWithThumbnailsElement.currentInstance; }
        }

        /// <summary>
        /// Design style of this gallery's page, set in the constructor before BuildLayout and read
        /// again by every thumbnail for its border settings.
        /// </summary>
        private DesignStylePage currentdesignStylePage;
        /// <summary>
        /// Copied from the element before BuildLayout runs, because BuildLayout decides from it
        /// whether the preview gets a tap handler.
        /// </summary>
        private bool imageViewerEnabled;

        /// <summary>
        /// The base call uses the null-conditional operator, so a null element reaches the explicit
        /// check below instead of failing in the base initializer; in that case the page default
        /// style of the current data content is passed.
        /// </summary>
        public ImageCarouselWithThumbnailsElement(DataContentPageElement element) : base(element?.DesignStylePageSafe() ?? LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            // An element without children yields a zero-height view with no content and no items;
            // the static instance and thumbnailElements are left untouched.
            if (!element.Childs.Any())
            {
                HeightRequest = 0;
                return;
            }

            ImageCarouselWithThumbnailsElement.currentInstance = this;
            this.imageViewerEnabled = element.SingleImageViewerEnabled;
            currentdesignStylePage = element.DesignStylePageSafe();

            Content = BuildLayout();
            
            // Each item of ItemsSource is rendered by a new ImageCarouselThumbnail, whose bindings
            // read Width, Height and Source from the ImageItem.
            ItemTemplate = new DataTemplate(typeof(ImageCarouselThumbnail));

            if (element.Childs != null)
            {
                // Thumbnails are square: width and height both equal the pane thickness, so a pane
                // of 80 gives 80 by 80 thumbnails. The source URI asks for the picture cropped to
                // the gallery's height request, truncated to an int, and is cached for the icon
                // cache span.
                var childElements = element.Childs
                    .Select(item => new ImageItem
                    {
                        ImageId = item.Id,
                        ImageUrl = item.Image,
                        Source = new UriImageSource
                        {
                            CachingEnabled = true,
                            CacheValidity = LogicConstants.ImageCacheForIconTimeSpan,
                            Uri = new Uri(ExternalApi.PictureAbsolutePathCropHeight(item.Image, (int)HeightRequest, -1))
                        },
                        Height = currentdesignStylePage.ImageGallery.ThumbnailsPaneHeightPlatform,
                        Width = currentdesignStylePage.ImageGallery.ThumbnailsPaneHeightPlatform,
                        DataElement = item
                    });

                // thumbnailElements keeps the items as a list for lookups by id in UpdatePreview
                // and for building the viewer page; the first child's item becomes the initial
                // selection.
                if (childElements.Any())
                {
                    thumbnailElements = childElements.ToList();
                    ItemsSource = new ObservableCollection<ImageItem>(childElements);
                    SelectedItem = childElements.First();
                }
            }

            // Bindings inside this view resolve against the gallery itself.
            BindingContext = this;
        }

        /// <summary>
        /// Opens a carousel over every child's data element, in thumbnail order, positioned at the
        /// image id of the current selection; nothing happens when no ImageItem is selected.
        /// </summary>
        private void OnImagePreviewTapped(object sender, EventArgs e)
        {
            if (SelectedItem is ImageItem imageItem)
            {
                ImageViewerCarouselPage page = new ImageViewerCarouselPage(thumbnailElements.Select(t => t.DataElement).ToArray(), imageItem.ImageId);
                Container.NavigationState.NavigationPage.PushAsync(page);
            }
        }

        /// <summary>
        /// Thumbnail items in child order; null for a gallery built without children.
        /// </summary>
        private List<ImageItem> thumbnailElements;

        /// <summary>
        /// Arranges the preview and the thumbnail strip depending on the pane position: Top or
        /// Bottom gives a horizontal strip above or below the preview, Left or Right a vertical
        /// strip beside it.
        /// </summary>
        private View BuildLayout()
        {
            bool orientationHorizontal = currentdesignStylePage.ImageGallery.ThumbnailsPanePosition == ImageGallerySelectorPosition.Top
                || currentdesignStylePage.ImageGallery.ThumbnailsPanePosition == ImageGallerySelectorPosition.Bottom;

            // A thumbnail pane height of exactly 1 leaves the preview out of the layout and
            // centers the remaining strip instead of stretching it.
            bool galleryForceSpan = currentdesignStylePage.ImageGallery.ThumbnailsPaneHeight == 1;

            HorizontalOptions = LayoutOptions.FillAndExpand;

            CachedImage previewImage = new CachedImage
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentdesignStylePage.ImageGallery.PreviewBackgroundColor),
                CacheDuration = LogicConstants.ImageCacheForPictureTimeSpan,
                LoadingPlaceholder = "loading.png",
                ErrorPlaceholder = "logo_square.png"
            };

            if (imageViewerEnabled)
            {
                TapGestureRecognizer imagePreviewTapped = new TapGestureRecognizer();
                imagePreviewTapped.Tapped += OnImagePreviewTapped;
                previewImage.GestureRecognizers.Add(imagePreviewTapped);
            }

            StackLayout thumbnailsContainer = new StackLayout
            {
                Orientation = orientationHorizontal ? StackOrientation.Horizontal : StackOrientation.Vertical,
                HorizontalOptions = orientationHorizontal ? LayoutOptions.Fill : LayoutOptions.Center,
                VerticalOptions = orientationHorizontal ? LayoutOptions.Center : LayoutOptions.FillAndExpand,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentdesignStylePage.ImageGallery.ThumbnailsPaneBackgroundColor),
                Spacing = 0
            };

            // The preview gets what the pane leaves along the stacking axis: for a horizontal
            // strip, a display height of 300 with a pane of 80 gives a 220-high preview; for a
            // vertical strip, a device width of 360 with a pane of 80 gives a 280-wide preview.
            if (orientationHorizontal)
            {
                previewImage.HeightRequest = currentdesignStylePage.ImageGallery.DisplayHeightPlatform - currentdesignStylePage.ImageGallery.ThumbnailsPaneHeightPlatform;
                thumbnailsContainer.HeightRequest = currentdesignStylePage.ImageGallery.ThumbnailsPaneHeightPlatform;
            }
            else
            {
                previewImage.WidthRequest = UiHelper.DeviceWidth - currentdesignStylePage.ImageGallery.ThumbnailsPaneHeightPlatform;
                thumbnailsContainer.WidthRequest = currentdesignStylePage.ImageGallery.ThumbnailsPaneHeightPlatform;
            }

            // Both views are also kept in the imagePreview and carouselThumbnailsContainer
            // members, and the ordering below adds imagePreview rather than the local variable.
            this.imagePreview = previewImage;
            this.carouselThumbnailsContainer = thumbnailsContainer;

            // The outer stack runs across the strip's direction, so a horizontal strip is stacked
            // vertically with the preview and a vertical strip sits horizontally next to it.
            var orientedContainer = new StackLayout
            {
                Orientation = orientationHorizontal ? StackOrientation.Vertical : StackOrientation.Horizontal,
                HorizontalOptions = galleryForceSpan ? LayoutOptions.CenterAndExpand : LayoutOptions.FillAndExpand,
                VerticalOptions = galleryForceSpan ? LayoutOptions.CenterAndExpand : LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            // Wrapping the strip in a scroll view along the same axis lets thumbnails that don't
            // fit be reached by scrolling.
            var scrollViewContainer = new ScrollView
            {
                Orientation = orientationHorizontal ? ScrollOrientation.Horizontal : ScrollOrientation.Vertical,
                Content = thumbnailsContainer
            };

            // Right and Bottom put the preview first and the strip after it; every other position,
            // Top and Left, puts the strip first.
            if (currentdesignStylePage.ImageGallery.ThumbnailsPanePosition == ImageGallerySelectorPosition.Right || currentdesignStylePage.ImageGallery.ThumbnailsPanePosition == ImageGallerySelectorPosition.Bottom)
            {
                if (!galleryForceSpan)
                {
                    orientedContainer.Children.Add(imagePreview);
                }

                orientedContainer.Children.Add(scrollViewContainer);
            }
            else
            {
                orientedContainer.Children.Add(scrollViewContainer);

                if (!galleryForceSpan)
                {
                    orientedContainer.Children.Add(imagePreview);
                }
            }

            return orientedContainer;
        }

        /// <summary>
        /// Selects the thumbnail with the given image id. First throws when no thumbnail has that
        /// id, so callers pass ids of this gallery's own children, as the thumbnail tap handler
        /// does.
        /// </summary>
        public void UpdatePreview(int imageId)
        {   
            var foundImage = thumbnailElements.First(element => element.ImageId == imageId);
            if (foundImage != null)
            {
                SelectedItem = foundImage;
            }
        }

        /// <summary>
        /// Item template view for one ImageItem; its size and picture come from bindings to the
        /// item's Width, Height and Source.
        /// </summary>
        private class ImageCarouselThumbnail : ContentView
        {
            public ImageCarouselThumbnail()
            {
                CachedImage image = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Aspect = Aspect.AspectFill,
                    CacheDuration = LogicConstants.ImageCacheForPictureTimeSpan,
                    LoadingPlaceholder = "loading.png",
                    ErrorPlaceholder = "logo_square.png"
                };

                image.SetBinding(CachedImage.WidthRequestProperty, "Width");
                image.SetBinding(CachedImage.HeightRequestProperty, "Height");
                image.SetBinding(CachedImage.SourceProperty, "Source");

                // The gallery that creates this thumbnail is captured here, so taps reach that
                // gallery even when several are on screen.
                var owner = ImageCarouselWithThumbnailsElement.currentInstance;
                // The tap handler reads the ImageItem from the tapped image's binding context,
                // which the image takes over from the template's item.
                TapGestureRecognizer gift = new TapGestureRecognizer();
                gift.Tapped += (sender, args) =>
                {
                    if (((View)sender).BindingContext is ImageItem imageElement)
                    {
                        owner.UpdatePreview((imageElement).ImageId);
                    }
                };

                image.GestureRecognizers.Add(gift);

                // Read from the same static instance as owner, at the same moment, so both refer
                // to one gallery.
                var pageDefault = ImageCarouselWithThumbnailsElement.currentInstance.currentdesignStylePage;

                //Add border of gallery
                if (pageDefault.ImageGallery.ThumbnailHasBorder)
                {
                    // The grid's background is the border color and its padding the border width,
                    // so the color shows as a frame around the image; a padding of 2 leaves a
                    // 2-unit frame on each side.
                    Grid grid = new Grid
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        BackgroundColor = DesignStyleHelper.ConvertFromHex(pageDefault.ImageGallery.ThumbnailBorderColor),
                        Padding = pageDefault.ImageGallery.ThumbnailBorderPlatform
                    };

                    grid.Children.Add(image);
                    Content = grid;
                }
                else
                {
                    Content = image;
                }
            }
        }
    }
}
