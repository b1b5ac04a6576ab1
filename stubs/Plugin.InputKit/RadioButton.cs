// Stand-in for the Xamarin.Forms.InputKit package: its radio button, a plain Xamarin.Forms view built from a circle
// mark and a label; a tap checks it and unchecks the other radio buttons of the same layout.
using System.Linq;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButton : StackLayout
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((RadioButton)b).mark.Text = (bool)n ? "(o)" : "( )");

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(RadioButton), "",
            propertyChanged: (b, o, n) => ((RadioButton)b).caption.Text = (string)n);

        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(RadioButton), Color.Accent);

        public static readonly BindableProperty CircleColorProperty = BindableProperty.Create(nameof(CircleColor), typeof(Color), typeof(RadioButton), Color.Default);

        public static readonly BindableProperty CircleSizeProperty = BindableProperty.Create(nameof(CircleSize), typeof(double), typeof(RadioButton), 24.0);

        public static readonly BindableProperty TextFontSizeProperty = BindableProperty.Create(nameof(TextFontSize), typeof(double), typeof(RadioButton), 14.0,
            propertyChanged: (b, o, n) => ((RadioButton)b).caption.FontSize = (double)n);

        private readonly Label mark = new Label { Text = "( )" };
        private readonly Label caption = new Label();

        public RadioButton()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(mark);
            Children.Add(caption);
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    foreach (var other in (Parent as Layout<View>)?.Children.OfType<RadioButton>().Where(r => r != this) ?? Enumerable.Empty<RadioButton>())
                    {
                        other.IsChecked = false;
                    }

                    IsChecked = true;
                })
            });
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public Color CircleColor
        {
            get { return (Color)GetValue(CircleColorProperty); }
            set { SetValue(CircleColorProperty, value); }
        }

        public double CircleSize
        {
            get { return (double)GetValue(CircleSizeProperty); }
            set { SetValue(CircleSizeProperty, value); }
        }

        public double TextFontSize
        {
            get { return (double)GetValue(TextFontSizeProperty); }
            set { SetValue(TextFontSizeProperty, value); }
        }
    }
}
