/*
 * Holds a gallery's images as an observable collection of ImageContainer, along with a template,
 * both as one-way bindable properties. A touch callback is also exposed. No layout or drawing code
 * appears in this class.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using Xamarin.Forms;

using MobileApp.Common;
using MobileApp.Common.Helper;

namespace MobileApp.Ui.Controls {
	
	public class ImageGallery : View {

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(ObservableCollection<ImageContainer>), typeof(ImageGallery), null, BindingMode.OneWay);

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ImageGallery), null, BindingMode.OneWay);

        /// <summary>
        /// Public constant of 5 that this class itself never reads.
        /// </summary>
        public const int MaxImagesForGraphicalPageIndicator = 5;

        public ImageGallery() { }

        public ObservableCollection<ImageContainer> ItemsSource {
            get => (ObservableCollection<ImageContainer>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// A delegate property, not an event, so assigning it replaces any earlier handler instead
        /// of adding one.
        /// </summary>
        public EventHandler<ImageTouchEventArgs> ImageTouch { get; set; }
        public void OnImageTouch(object sender, ImageTouchEventArgs e) {
            // Reading into a local keeps the null check and the call on the same delegate.
            var handler = ImageTouch;
            if (handler != null) {
                // Raises with this gallery as sender, not with the sender passed in.
                handler(this, e);
            }
        }
    }
}
