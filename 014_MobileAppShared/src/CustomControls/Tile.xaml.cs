/*
 * Draws a tappable tile in code: a rounded Frame holds a grid whose left column stacks an image
 * over a text label and whose narrow right column holds two colored strips. Each bindable property
 * has a static change callback that pushes the new value into those child views, so the callbacks
 * depend on the constructor having built lbl, image and the Frame. A tap shrinks the tile and
 * passes it to ViewHelper.DisableViewElement. It then runs Command or, when none is set, shows a
 * not-implemented notice with the tile text, and scales the tile back after a delay.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tile : ContentView
    {
        public static BindableProperty EdgeHighlightColorProperty = BindableProperty.Create("EdgeHighlightColor", typeof(Color), typeof(Tile), Color.DarkGray, BindingMode.TwoWay, propertyChanged: EdgeHighlightColorPropertyChanged);
        public static BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(Tile), Color.Gray, BindingMode.TwoWay, propertyChanged: BackgroundColorPropertyChanged);
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(Tile), string.Empty, BindingMode.TwoWay, propertyChanged: TextPropertyChanged);
        public static BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(Tile), Color.White, BindingMode.TwoWay, propertyChanged: TextColorPropertyChanged);
        public static BindableProperty LabelBackgroundColorProperty = BindableProperty.Create("LabelBackgroundColor", typeof(Color), typeof(Tile), Color.Gray, BindingMode.TwoWay, propertyChanged: LabelBackgroundColorPropertyChanged);
        public static BindableProperty ImageProperty = BindableProperty.Create("Image", typeof(string), typeof(Tile), "", BindingMode.TwoWay, propertyChanged: ImageSourcePropertyChanged);
        /// <summary>
        /// Has no change callback; Clicked reads the current value at tap time, and the default is
        /// null.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create<Tile, ICommand>(x => x.Command, default(ICommand));

        public string Image
        {
            set
            {
                SetValue(ImageProperty, value);
            }

            get
            {
                // GetValue has a default of "", and an explicit null value gives null.
                return GetValue(ImageProperty)?.ToString();
            }
        }

        private static void ImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Tile)bindable;

            // A null value clears the picture; any other value is turned into a string and loaded
            // as a file image source.
            control.image.Source = newValue == null ? null : ImageSource.FromFile(newValue.ToString());
        }

        private static void TextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Tile)bindable;
            control.lbl.TextColor = (Color)newValue;
        }

        /// <summary>
        /// Colors both the Frame and its grid and also turns the Frame's shadow on, so a tile shows
        /// a shadow only once a background color has been assigned.
        /// </summary>
        private static void BackgroundColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            Tile control = (Tile)bindable;
            control.Content.BackgroundColor = (Color)newValue;
            (control.Content as Frame).Content.BackgroundColor = (Color)newValue;
            (control.Content as Frame).CornerRadius = 4f;
            (control.Content as Frame).HasShadow = true;
        }

        private static void EdgeHighlightColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            Tile control = (Tile)bindable;
            // Column 1 holds only the two strip views added in the constructor, so both strips
            // take the new color; Xamarin.Forms skips the callback for the default value, so the
            // strips stay dark blue until EdgeHighlightColor is set.
            var grid = (control.Content as Frame).Content as Grid;
            var children = grid.Children.Where(x => Grid.GetColumn(x) == 1).ToList();
            children.ForEach(c => c.BackgroundColor = (Color)newValue);
        }

        private static void LabelBackgroundColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Tile)bindable;
            control.lbl.BackgroundColor = (Color)newValue;
        }


        private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Tile)bindable;
            control.lbl.Text = (string)newValue;
        }

        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }

        /// <summary>
        /// Reads and writes lbl.Text directly without going through TextProperty, so a value set
        /// here is not stored in TextProperty, while a binding on TextProperty reaches the label
        /// through TextPropertyChanged.
        /// </summary>
        public string Text
        {
            set
            {
                lbl.Text = value;
            }

            get
            {
                return lbl.Text;
            }
        }

        Label lbl;
        Image image;
        Grid grid;

        public Tile()
        {
            InitializeComponent();

            // Scaled before the grid is built because the row heights and the HeightRequest below
            // read TileHeight; a multiplier of 1.2, for example, turns 105 into 126.
            tileHeight *= LayoutHelper.VerticalAspectMultiplier;

            var tapRecognizer = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                Command = new Command(() => Clicked())
            };

            lbl = new Label
            {
                Margin = new Thickness(7, 3, 4, 5),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HeightRequest = 10
            };

            image = new Image
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
                , Margin = ImageMargin
            };

            grid = new Grid
            {
                IsClippedToBounds = true,
                ColumnSpacing = 0,
                Padding = 0,
                HeightRequest = TileHeight,
                Margin = 0,
                RowSpacing = 0,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = TileHeight * 0.666}  ,
                    new RowDefinition{Height =  TileHeight * 0.333 }
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                   new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                   new ColumnDefinition{Width =  new GridLength(6) }
                }

            };

            Content = new Frame
            {
                Content = grid,
                Padding = 0,
                CornerRadius = 4,
                HasShadow = false,
                IsClippedToBounds = true,
                Margin = 0
            };

            this.GestureRecognizers.Add(tapRecognizer);

            grid.Children.Add(image, 0, 0);
            grid.Children.Add(lbl, 0, 1);
            grid.Children.Add(new ContentView { Margin = 0, BackgroundColor = Color.DarkBlue, WidthRequest = 7, HorizontalOptions = LayoutOptions.EndAndExpand }, 1, 0);
            // The lower strip's negative bottom margin lets it reach 10 units below its cell.
            grid.Children.Add(new ContentView { Margin = new Thickness(0, 0, 0, -10), BackgroundColor = Color.DarkBlue, WidthRequest = 7, HorizontalOptions = LayoutOptions.EndAndExpand }, 1, 1);


            HeightRequest = TileHeight;
        }

        /// <summary>
        /// Shrinks to 96% at once, then runs the command with a null parameter; after a 300 ms
        /// background delay the grow-back animation is marshalled onto the UI thread.
        /// </summary>
        private void Clicked()
        {
            Scale = 0.96;
            ViewHelper.DisableViewElement(this);

            if (Command != null)
            {
                Command.Execute(null);
            }
            else
            {
                this.ParentPage().DisplayNotImplemented(this.Text);
            }

            AsyncHelper.RunInBackground(() => Task.Delay(300).ContinueWith(x => { AsyncHelper.RunAtUI(() => FinishTileAnimation()); }));
        }

        /// <summary>
        /// Animates the scale from the tapped 0.96 back to 1 over 200 ms.
        /// </summary>
        async void FinishTileAnimation()
        {
            await this.ScaleTo(1, 200, Easing.Linear);
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Read only once, when the constructor creates the image, so an override fixes the margin
        /// for the tile's lifetime.
        /// </summary>
        protected virtual Thickness ImageMargin
        {
            get
            {
                return new Thickness(6, 10, 0, -3);
            }
        }

        /// <summary>
        /// Base height before the constructor multiplies it by
        /// LayoutHelper.VerticalAspectMultiplier; TileHeight exposes it without a setter.
        /// </summary>
        private double tileHeight = 105;
        public double TileHeight { get { return tileHeight; } }
    }
}
