// Stand-in for Syncfusion.Xamarin.Core (assembly Syncfusion.Core.XForms): the text input layout, with the bindable properties its callers set.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType
    {
        Filled,
        Outlined,
        None
    }

    public enum ViewPosition
    {
        Inside
    }

    /// <summary>
    /// Lays out the leading view, the input view and the trailing view in a row; the hint becomes the placeholder
    /// of an Entry or Editor input that has none.
    /// </summary>
    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty InputViewProperty =
            BindableProperty.Create(nameof(InputView), typeof(View), typeof(SfTextInputLayout), null, propertyChanged: Arrange);

        public static readonly BindableProperty LeadingViewProperty =
            BindableProperty.Create(nameof(LeadingView), typeof(View), typeof(SfTextInputLayout), null, propertyChanged: Arrange);

        public static readonly BindableProperty TrailingViewProperty =
            BindableProperty.Create(nameof(TrailingView), typeof(View), typeof(SfTextInputLayout), null, propertyChanged: Arrange);

        public static readonly BindableProperty HintProperty =
            BindableProperty.Create(nameof(Hint), typeof(string), typeof(SfTextInputLayout), null, propertyChanged: Arrange);

        public static readonly BindableProperty ShowHintProperty =
            BindableProperty.Create(nameof(ShowHint), typeof(bool), typeof(SfTextInputLayout), true, propertyChanged: Arrange);

        /// <summary>
        /// This flag is only stored here and nothing reads it. The Syncfusion layout adds an icon
        /// to a password entry that shows or hides its text.
        /// </summary>
        public static readonly BindableProperty EnablePasswordVisibilityToggleProperty =
            BindableProperty.Create(nameof(EnablePasswordVisibilityToggle), typeof(bool), typeof(SfTextInputLayout), false);

        public static readonly BindableProperty LeadingViewPositionProperty =
            BindableProperty.Create(nameof(LeadingViewPosition), typeof(ViewPosition), typeof(SfTextInputLayout), ViewPosition.Inside);

        public static readonly BindableProperty TrailingViewPositionProperty =
            BindableProperty.Create(nameof(TrailingViewPosition), typeof(ViewPosition), typeof(SfTextInputLayout), ViewPosition.Inside);

        /// <summary>
        /// ContainerType, FocusedColor and UnfocusedColor draw nothing in this stub: there is no
        /// filled or outlined box and no focus colouring, both of which the Syncfusion layout
        /// draws.
        /// </summary>
        public static readonly BindableProperty ContainerTypeProperty =
            BindableProperty.Create(nameof(ContainerType), typeof(ContainerType), typeof(SfTextInputLayout), ContainerType.Filled);

        public static readonly BindableProperty FocusedColorProperty =
            BindableProperty.Create(nameof(FocusedColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);

        public static readonly BindableProperty UnfocusedColorProperty =
            BindableProperty.Create(nameof(UnfocusedColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);

        public View InputView
        {
            get { return (View)GetValue(InputViewProperty); }
            set { SetValue(InputViewProperty, value); }
        }

        public View LeadingView
        {
            get { return (View)GetValue(LeadingViewProperty); }
            set { SetValue(LeadingViewProperty, value); }
        }

        public View TrailingView
        {
            get { return (View)GetValue(TrailingViewProperty); }
            set { SetValue(TrailingViewProperty, value); }
        }

        public string Hint
        {
            get { return (string)GetValue(HintProperty); }
            set { SetValue(HintProperty, value); }
        }

        public bool ShowHint
        {
            get { return (bool)GetValue(ShowHintProperty); }
            set { SetValue(ShowHintProperty, value); }
        }

        public bool EnablePasswordVisibilityToggle
        {
            get { return (bool)GetValue(EnablePasswordVisibilityToggleProperty); }
            set { SetValue(EnablePasswordVisibilityToggleProperty, value); }
        }

        public ViewPosition LeadingViewPosition
        {
            get { return (ViewPosition)GetValue(LeadingViewPositionProperty); }
            set { SetValue(LeadingViewPositionProperty, value); }
        }

        public ViewPosition TrailingViewPosition
        {
            get { return (ViewPosition)GetValue(TrailingViewPositionProperty); }
            set { SetValue(TrailingViewPositionProperty, value); }
        }

        public ContainerType ContainerType
        {
            get { return (ContainerType)GetValue(ContainerTypeProperty); }
            set { SetValue(ContainerTypeProperty, value); }
        }

        public Color FocusedColor
        {
            get { return (Color)GetValue(FocusedColorProperty); }
            set { SetValue(FocusedColorProperty, value); }
        }

        public Color UnfocusedColor
        {
            get { return (Color)GetValue(UnfocusedColorProperty); }
            set { SetValue(UnfocusedColorProperty, value); }
        }

        private static void Arrange(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (SfTextInputLayout)bindable;
            // The Syncfusion layout shows the hint as a label that floats above the input. This
            // stub only copies it into an empty placeholder, so a placeholder the input already
            // has wins, and a later Hint change does not replace one already copied.
            var hint = layout.ShowHint ? layout.Hint : null;
            if (layout.InputView is Entry entry && string.IsNullOrEmpty(entry.Placeholder))
                entry.Placeholder = hint;
            else if (layout.InputView is Editor editor && string.IsNullOrEmpty(editor.Placeholder))
                editor.Placeholder = hint;
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            foreach (var view in new[] { layout.LeadingView, layout.InputView, layout.TrailingView })
            {
                if (view == null)
                    continue;
                (view.Parent as StackLayout)?.Children.Remove(view);
                row.Children.Add(view);
            }
            layout.Content = row;
        }
    }
}
