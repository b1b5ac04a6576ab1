// Stand-in for the Xamarin.Forms.InputKit package: its check box, a plain Xamarin.Forms view showing its mark; a tap
// toggles it, and every change runs CheckChangedCommand.
using System.Windows.Input;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    /// <summary>
    /// Shows the checked state as text in a Label, such as "[v]" or "[#]" when checked and "[ ]"
    /// when not, where InputKit draws an icon box. Color, BorderColor and BoxBackgroundColor are
    /// stored but never read, so they change nothing on screen.
    /// </summary>
    public class CheckBox : StackLayout
    {
        public enum CheckType
        {
            Box,
            Check
        }

        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CheckBox)b).OnCheckChanged());

        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(CheckType), typeof(CheckBox), CheckType.Box,
            propertyChanged: (b, o, n) => ((CheckBox)b).ShowMark());

        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(CheckBox), Color.Accent);

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CheckBox), Color.Default);

        public static readonly BindableProperty BoxBackgroundColorProperty = BindableProperty.Create(nameof(BoxBackgroundColor), typeof(Color), typeof(CheckBox), Color.Default);

        public static readonly BindableProperty CheckChangedCommandProperty = BindableProperty.Create(nameof(CheckChangedCommand), typeof(ICommand), typeof(CheckBox));

        private readonly Label mark = new Label();

        public CheckBox()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(mark);
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsChecked = !IsChecked) });
            ShowMark();
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public CheckType Type
        {
            get { return (CheckType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public Color BoxBackgroundColor
        {
            get { return (Color)GetValue(BoxBackgroundColorProperty); }
            set { SetValue(BoxBackgroundColorProperty, value); }
        }

        public ICommand CheckChangedCommand
        {
            get { return (ICommand)GetValue(CheckChangedCommandProperty); }
            set { SetValue(CheckChangedCommandProperty, value); }
        }

        private void OnCheckChanged()
        {
            ShowMark();
            if (CheckChangedCommand?.CanExecute(IsChecked) == true)
            {
                CheckChangedCommand.Execute(IsChecked);
            }
        }

        private void ShowMark()
        {
            var glyph = Type == CheckType.Check ? "v" : "#";
            mark.Text = IsChecked ? "[" + glyph + "]" : "[ ]";
        }
    }
}
