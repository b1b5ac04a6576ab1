/*
 * A tappable full-width tile: a rounded frame around a one-row grid holding an image, a text label
 * and a narrow edge strip on the right. The constructor builds the whole view tree in code and
 * keeps the label, image and grid in fields, so the static property-changed callbacks can push
 * bound values (text, colours, image file) straight into those child views. A tap shrinks the
 * tile, then runs Command or, when none is set, tells the parent page the feature is not
 * implemented, and restores the size after a short delay.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using System.Threading.Tasks;
using System;
using System.Linq;
 
namespace MobileApp.Shared.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FullWidthTile : ContentView
    {
        Label lbl;
        Image image;
        Grid grid;
        public FullWidthTile()
        {
            // Base height before scaling; TileHeight has no setter, so this constructor is the
            // only place it is set.
            tileHeight = 80;

            InitializeComponent();

            // Scales the base height, e.g. a multiplier of 1.5 gives 80 × 1.5 = 120; the grid row
            // and the tile's HeightRequest below both read the scaled value, so this must happen
            // before they are built.
            tileHeight *= LayoutHelper.VerticalAspectMultiplier;
             
            // Added to the tile itself further down, so a single tap anywhere on it calls Clicked.
            TapGestureRecognizer recognizer = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(() => Clicked())
            };

            lbl = new Label
            {
                Margin = new Thickness(19, 5, 14, 3),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                HeightRequest = 10,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };


            image = new Image
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = ImageMargin,
            };

            // Columns 0 and 1 share the width left after the fixed 6-unit column 2 in a 7:3 ratio,
            // e.g. a 326-wide tile leaves 320, giving 224 to the image and 96 to the label.
            grid = new Grid
            { 
                IsClippedToBounds = true,
                ColumnSpacing = 0,
                Padding = 0,
                HeightRequest = TileHeight,
                Margin = 0,
                RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = TileHeight } },
                RowSpacing = 0,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition
                    {
                        Width = new GridLength(7, GridUnitType.Star)
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(3, GridUnitType.Star)
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(6)
                    }
                }
            };

            var frame = new Frame  {
                Content = grid,
                Padding = 0,
                CornerRadius = 4,
                HasShadow = false,
                IsClippedToBounds = true,
                Margin = 0 
            };

            Content = frame;
             

            GestureRecognizers.Add(recognizer);

            grid.Children.Add(image, 0, 0);
            grid.Children.Add(lbl, 1, 0);

            // Edge strip in column 2; EdgeHighlightColorPropertyChanged recolours every child in
            // that column, so anything else placed there would be recoloured too.
            grid.Children.Add( 
                new ContentView
                {
                    BackgroundColor = Color.DarkBlue,
                    WidthRequest = 7,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Margin = 0
                },
                2, 0
            );
            HeightRequest = TileHeight;
        }

        public string Image
        {
            // GetValue returns the empty-string default when nothing is set, and null when the
            // property was set to null.
            get { return GetValue(ImageProperty)?.ToString(); }
            set { SetValue(ImageProperty, value); }
        }

        private static void ImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customView = (FullWidthTile)bindable;
            // Null clears the image; any other value is turned into a string and loaded as a
            // file-based image source.
            customView.image.Source = newValue == null ? null : ImageSource.FromFile(newValue.ToString());
        }

        private static void TextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customView = (FullWidthTile)bindable;
            customView.lbl.TextColor = (Color)newValue;
        }

        private static void BackgroundColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customView = (FullWidthTile)bindable;
            // Colours both the frame and the grid inside it and turns on the frame's shadow, which
            // the constructor leaves off; this runs only once the colour differs from the Gray
            // default.
            customView.Content.BackgroundColor = (Color)newValue;
            ((Frame)customView.Content).Content.BackgroundColor = (Color)newValue;
            ((Frame)customView.Content).CornerRadius = 4;
            ((Frame)customView.Content).HasShadow = true;
        }

        private static void EdgeHighlightColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Picks the grid children in column 2, the edge strip. The strip starts DarkBlue while
            // the property default is DarkGray, and the callback does not run when the new value
            // equals the current one, so setting DarkGray on a fresh tile leaves the strip
            // DarkBlue.
            var customView = (FullWidthTile)bindable;
            (((Grid)((Frame)customView.Content).Content).Children.Where(x => Grid.GetColumn(x) == 2).ToList()).ForEach(c => c.BackgroundColor = (Color)newValue);
        }

        private static void LabelBackgroundColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customView = (FullWidthTile)bindable;
            customView.lbl.BackgroundColor = (Color)newValue;
        }

        private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customView = (FullWidthTile)bindable;
            customView.lbl.Text = (string)newValue;
        }

        public static BindableProperty EdgeHighlightColorProperty = BindableProperty.Create("EdgeHighlightColor", typeof(Color), typeof(FullWidthTile), Color.DarkGray, BindingMode.TwoWay, null, EdgeHighlightColorPropertyChanged);
        public static BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(FullWidthTile), Color.Gray, BindingMode.TwoWay, null, BackgroundColorPropertyChanged);
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(String), typeof(FullWidthTile), string.Empty, BindingMode.TwoWay, propertyChanged: TextPropertyChanged);
        public static BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(FullWidthTile), Color.White, BindingMode.TwoWay, null, TextColorPropertyChanged);
        public static BindableProperty LabelBackgroundColorProperty = BindableProperty.Create("LabelBackgroundColor", typeof(Color), typeof(FullWidthTile), Color.Gray, BindingMode.TwoWay, null, LabelBackgroundColorPropertyChanged);
        public static BindableProperty ImageProperty = BindableProperty.Create("Image", typeof(string), typeof(FullWidthTile), "", BindingMode.TwoWay, propertyChanged: ImageSourcePropertyChanged);

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        /// <summary>
        /// Reads and writes the label directly instead of TextProperty, so TextPropertyChanged runs
        /// only for values set through the bindable property, such as bindings, and Clicked passes
        /// whatever the label currently shows.
        /// </summary>
        public String Text
        {
            get
            {
                return lbl.Text;
            }
            set
            {
                lbl.Text = value;
            }
        }

        /// <summary>
        /// No change callback; Clicked reads the current value at tap time.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create<FullWidthTile, ICommand>(x => x.Command, null);
 
		void Clicked()
		{
            // Shrinks the tile at once as press feedback; FinishTileAnimation scales it back
            // later.
            Scale = 0.96;

            ViewHelper.DisableViewElement(this);
            // Check if command has been intialised
            if (Command != null)
            {
                // Executes with a null parameter, so a command set here gets no CommandParameter.
                Command.Execute(null);
            }
            else
            {
                PageExtensions.ParentPage(this).DisplayNotImplemented(Text);
            }

            // Waits 300 ms off the UI thread, then returns to the UI thread for the 200 ms
            // restore, so the tile is back at full size about half a second after the tap.
            AsyncHelper.RunInBackground(() => Task.Delay(300).ContinueWith(x => 
            {
                AsyncHelper.RunAtUI(() => FinishTileAnimation());
            }));
        }

        async void FinishTileAnimation()
        {
            await this.ScaleTo(1, 200, Easing.Linear);
        }

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Read while the base constructor builds the image, so an override runs before the derived
        /// class's constructor body and must not depend on fields that body sets.
        /// </summary>
        protected virtual Thickness ImageMargin { get => new Thickness(6, 5, 0, -3); }

        double tileHeight;
        public double TileHeight { get => tileHeight; }
    }
}
