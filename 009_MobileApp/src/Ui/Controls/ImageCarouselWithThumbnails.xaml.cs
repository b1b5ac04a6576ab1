/*
 * Shows a row of thumbnails built from a bound list, plus a preview image for the chosen item.
 * Assigning ItemsSource empties the thumbnail container and refills it with one view per item.
 * Each view comes from ItemTemplate and has its item as binding context. When SelectedItem becomes
 * an ImageItem, whether through the setter or a binding, its Source is copied into
 * SelectedItemSource. That property's setter then pushes the image into imagePreview.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Controls {
    public partial class ImageCarouselWithThumbnails : ContentView {

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(ImageCarouselWithThumbnails), null, BindingMode.OneWay, null, ItemsSourceChanged);

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ImageCarouselWithThumbnails), null, BindingMode.OneWay, null, SelectedItemChanged);

        private static void SelectedItemChanged(BindableObject bindable, object oldValue, object newValue) {
            // Values that are not ImageItem leave the preview unchanged. So does any change made
            // before InitializeComponent has created imagePreview.
            if (bindable is ImageCarouselWithThumbnails control && newValue is ImageItem image && control.imagePreview != null) {
                // Goes through the CLR setter rather than SetValue, because only that setter
                // updates imagePreview.
                control.SelectedItemSource = image.Source;
            }
        }

        /// <summary>
        /// Defaults to -1 and has no change callback, so setting it does not move the preview.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ImageCarouselWithThumbnails), -1, BindingMode.OneWay, null, null);

        public static readonly BindableProperty SelectedItemSourceProperty = BindableProperty.Create(nameof(SelectedItemSource), typeof(ImageSource), typeof(ImageCarouselWithThumbnails), null, BindingMode.OneWay, null, null);

        private static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue) {
            var control = bindable as ImageCarouselWithThumbnails;
            // The clear runs before the null check, so assigning null still empties the
            // thumbnails.
            control?.carouselThumbnailsContainer.Children.Clear();
            if (control == null || control.ItemsSource == null) {
                return;
            }

            // Only a new ItemsSource value triggers this rebuild; this method does not track items
            // added to or removed from the same list.
            foreach (var item in control.ItemsSource) {
                // ItemTemplate is a plain property with no callback, so it must be set before
                // ItemsSource or this line throws.
                var view = (View)control.ItemTemplate.CreateContent();
                if (view != null) {
                    view.BindingContext = item;
                }

                control.carouselThumbnailsContainer.Children.Add(view);
            }
        }

        public DataTemplate ItemTemplate { get; set; }

        public ImageCarouselWithThumbnails() {
            InitializeComponent();
        }

        /// <summary>
        /// Exposes the thumbnail container's live child list, including the views generated above.
        /// </summary>
        public IList<View> Children => carouselThumbnailsContainer.Children;

        public IList ItemsSource {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem {
            get => GetValue(SelectedItemProperty);
            // The preview moves whenever SelectedItemProperty changes, including through a
            // binding, via SelectedItemChanged.
            set {
                SetValue(SelectedItemProperty, value);

                // The property callback skips values equal to the current one, so this repeat
                // refreshes the preview when the same item is assigned again.
                if (value is ImageItem image && imagePreview != null) {
                    SelectedItemSource = image.Source;
                }
            }
        }

        public int SelectedIndex {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public ImageSource SelectedItemSource {
            get { return (ImageSource)GetValue(SelectedItemSourceProperty); }
            set {
                SetValue(SelectedItemSourceProperty, value);

                // Only this setter moves the image into imagePreview. A binding that writes
                // SelectedItemSourceProperty directly does not update the preview.
                if (imagePreview != null) {
                    imagePreview.Source = value;
                }
            }
        }
    }
}
