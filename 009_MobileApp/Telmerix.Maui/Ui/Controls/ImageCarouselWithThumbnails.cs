/*
 * Shows a preview picture above a vertical strip of thumbnails. When ItemsSource is assigned,
 * ItemsSourceChanged creates one view from ItemTemplate for each item, binds that view to its item
 * and appends it to the strip. Assigning an ImageItem to SelectedItem puts its picture in the
 * preview. ItemTemplate has to be set before ItemsSource, because thumbnails are built only in
 * that change callback.
 */
using System.Collections;
using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// A picture (imagePreview) above a strip of thumbnails (carouselThumbnailsContainer), one view of
    /// ItemTemplate per item of ItemsSource; the selected item's picture is shown in the preview. The same
    /// control as the Xamarin.Forms generation's ImageCarouselWithThumbnails.xaml(.cs).
    /// </summary>
    public class ImageCarouselWithThumbnails : ContentView
    {
        /// <summary>
        /// The property-changed callback runs when a different list is assigned. Adding items to a
        /// list that is already assigned does not run it, so no new thumbnails appear.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(ImageCarouselWithThumbnails), null, BindingMode.OneWay, null, ItemsSourceChanged);

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ImageCarouselWithThumbnails), null);

        protected CachedImage imagePreview = new CachedImage();

        protected StackLayout carouselThumbnailsContainer = new StackLayout();

        public ImageCarouselWithThumbnails()
        {
            // Both parts are created with their fields, so imagePreview is not null here, and the
            // default StackLayout places the preview above the strip.
            Content = new StackLayout { Children = { imagePreview, carouselThumbnailsContainer } };
        }

        public DataTemplate ItemTemplate { get; set; }

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set
            {
                SetValue(SelectedItemProperty, value);
                // Only ImageItem values change the preview. Any other value is stored, and the
                // last picture stays on screen.
                if (value is ImageItem image && imagePreview != null)
                {
                    imagePreview.Source = image.Source;
                }
            }
        }

        private static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ImageCarouselWithThumbnails)bindable;
            if (control.ItemsSource == null || control.ItemTemplate == null)
            {
                return;
            }

            foreach (var item in control.ItemsSource)
            {
                // When the template's content is not a View, that item gets no thumbnail and no
                // error is raised.
                if (control.ItemTemplate.CreateContent() is View view)
                {
                    view.BindingContext = item;
                    control.carouselThumbnailsContainer.Children.Add(view);
                }
            }
        }
    }
}
