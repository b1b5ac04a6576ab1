/*
 * Small Xamarin.Forms controls used by the pages. ExtEditor, ExtViewCell and ShapeView only
 * declare bindable properties with defaults; the shown code stores these values and draws nothing
 * from them. ExtPicker turns a property path into a display binding. SliderView has its own logic:
 * it keeps its own list of views, shows one at a time and animates swipes between them.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace MobileApp
{
    /// <summary>A picker that shows each item by the property DisplayProperty names.</summary>
    public class ExtPicker : Picker
    {
        public static readonly BindableProperty DisplayPropertyProperty =
            BindableProperty.Create(nameof(DisplayProperty), typeof(string), typeof(ExtPicker), null,
                propertyChanged: (b, o, n) => ((ExtPicker)b).ItemDisplayBinding = n == null ? null : new Binding((string)n));

        public string DisplayProperty
        {
            get { return (string)GetValue(DisplayPropertyProperty); }
            set { SetValue(DisplayPropertyProperty, value); }
        }
    }

    /// <summary>An editor whose border takes ActiveBorderColor while it has the focus.</summary>
    public class ExtEditor : Editor
    {
        public static readonly BindableProperty ActiveBorderColorProperty =
            BindableProperty.Create(nameof(ActiveBorderColor), typeof(Color), typeof(ExtEditor), Color.Default);

        public Color ActiveBorderColor
        {
            get { return (Color)GetValue(ActiveBorderColorProperty); }
            set { SetValue(ActiveBorderColorProperty, value); }
        }
    }

    /// <summary>A view cell that can leave out the platform's selection highlight.</summary>
    public class ExtViewCell : ViewCell
    {
        public static readonly BindableProperty HighlightSelectionProperty =
            BindableProperty.Create(nameof(HighlightSelection), typeof(bool), typeof(ExtViewCell), true);

        public bool HighlightSelection
        {
            get { return (bool)GetValue(HighlightSelectionProperty); }
            set { SetValue(HighlightSelectionProperty, value); }
        }
    }

    /// <summary>A drawn shape (box or circle) filled with Color and outlined with StrokeColor.</summary>
    public class ShapeView : View
    {
        public static readonly BindableProperty ShapeTypeProperty =
            BindableProperty.Create(nameof(ShapeType), typeof(ShapeType), typeof(ShapeView), ShapeType.Box);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(ShapeView), Color.Default);

        public static readonly BindableProperty StrokeColorProperty =
            BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(ShapeView), Color.Default);

        public ShapeType ShapeType
        {
            get { return (ShapeType)GetValue(ShapeTypeProperty); }
            set { SetValue(ShapeTypeProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public Color StrokeColor
        {
            get { return (Color)GetValue(StrokeColorProperty); }
            set { SetValue(StrokeColorProperty, value); }
        }
    }

    /// <summary>An image that plays its animated GIF.</summary>
    public class GifImageViewControl : Image
    {
        public GifImageViewControl()
        {
            // Turned on in the constructor, so an animated GIF source plays with no further setup.
            IsAnimationPlaying = true;
        }
    }

    /// <summary>
    /// Shows one of its views at a time, the first to start with; a swipe left or right of at
    /// least MinimumSwipeDistance slides to the next or the previous in TransitionLength ms.
    /// </summary>
    public class SliderView : ContentView
    {
        /// <summary>
        /// Index into Children of the view held in Content; it starts at 0, matching firstView.
        /// </summary>
        int current;

        public SliderView(View firstView, double height, double width)
        {
            HeightRequest = height;
            WidthRequest = width;
            // Subscribed before firstView is added so that the add makes it the Content; later
            // adds leave Content alone while it is set.
            Children.CollectionChanged += (sender, e) =>
            {
                if (Content == null && Children.Count > 0)
                {
                    Content = Children[0];
                }
            };
            Children.Add(firstView);
            foreach (var direction in new[] { SwipeDirection.Left, SwipeDirection.Right })
            {
                var swipe = new SwipeGestureRecognizer { Direction = direction };
                // A left swipe moves to the next view and a right swipe to the previous one;
                // SlideTo ignores targets past either end.
                swipe.Swiped += async (sender, e) => await SlideTo(current + (e.Direction == SwipeDirection.Left ? 1 : -1));
                GestureRecognizers.Add(swipe);
            }
        }

        /// <summary>
        /// The views to page through, in order; only the one held in Content is shown.
        /// </summary>
        public new ObservableCollection<View> Children { get; } = new ObservableCollection<View>();

        public uint TransitionLength { get; set; } = 250;

        public uint MinimumSwipeDistance
        {
            // Reads the first swipe recognizer only, since the setter keeps both thresholds equal.
            get { return GestureRecognizers.OfType<SwipeGestureRecognizer>().First().Threshold; }
            set
            {
                foreach (var swipe in GestureRecognizers.OfType<SwipeGestureRecognizer>())
                {
                    swipe.Threshold = value;
                }
            }
        }

        /// <summary>
        /// Example with Width 300, current 0 and index 1: sign is -1, so the old view slides to
        /// -300 in 125 ms (TransitionLength 250 / 2), then the new view starts at +300 and slides
        /// to 0 in another 125 ms.
        /// </summary>
        async System.Threading.Tasks.Task SlideTo(int index)
        {
            // Out-of-range and same-index targets return at once, so swiping past the last view
            // does nothing.
            if (index < 0 || index >= Children.Count || index == current)
            {
                return;
            }

            var sign = index > current ? -1 : 1;
            await Content.TranslateTo(sign * Width, 0, TransitionLength / 2);
            // current changes only after the outgoing half of the slide finishes, so a swipe made
            // during it computes its target from the old index.
            current = index;
            Content = Children[index];
            Content.TranslationX = -sign * Width;
            await Content.TranslateTo(0, 0, TransitionLength / 2);
        }
    }
}
