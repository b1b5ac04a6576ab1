// Stand-in for the NV.Xamarin.Forms control library (NV.Xamarin.Forms.Controls): plain Xamarin.Forms
// views with the bindable properties and members the match-report app sets and calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace NV.Xamarin.Forms.Controls
{
    /// <summary>
    /// An Editor with border and background settings. TriggerDownsizing asks the page to measure
    /// the editor again; it is raised when the text gets shorter.
    /// </summary>
    public class CustomEditor : Editor
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomEditor), Color.Default);
        public static readonly BindableProperty InputBackgroundColorProperty =
            BindableProperty.Create(nameof(InputBackgroundColor), typeof(Color), typeof(CustomEditor), Color.Default);
        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create(nameof(BorderRadius), typeof(double), typeof(CustomEditor), 0d);
        public static readonly BindableProperty DisabledTextColorProperty =
            BindableProperty.Create(nameof(DisabledTextColor), typeof(Color), typeof(CustomEditor), Color.Default);
        public static readonly BindableProperty ComplexNumberInputProperty =
            BindableProperty.Create(nameof(ComplexNumberInput), typeof(bool), typeof(CustomEditor), false);

        public event EventHandler TriggerDownsizing;

        public CustomEditor()
        {
            TextChanged += (sender, e) =>
            {
                if ((e.NewTextValue?.Length ?? 0) < (e.OldTextValue?.Length ?? 0))
                {
                    TriggerDownsizing?.Invoke(this, EventArgs.Empty);
                }
            };
        }

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color InputBackgroundColor { get => (Color)GetValue(InputBackgroundColorProperty); set => SetValue(InputBackgroundColorProperty, value); }
        public double BorderRadius { get => (double)GetValue(BorderRadiusProperty); set => SetValue(BorderRadiusProperty, value); }
        public Color DisabledTextColor { get => (Color)GetValue(DisabledTextColorProperty); set => SetValue(DisabledTextColorProperty, value); }

        /// <summary>
        /// Lets the numeric keyboard offer a sign and decimal separator.
        /// </summary>
        public bool ComplexNumberInput { get => (bool)GetValue(ComplexNumberInputProperty); set => SetValue(ComplexNumberInputProperty, value); }
    }

    /// <summary>
    /// A Picker with border, background and a drop-down image on its right.
    /// </summary>
    /// <summary>An Entry with border and background colours for the platform's renderer.</summary>
    public class CustomEntry : Entry
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomEntry), Color.Default);
        public static readonly BindableProperty InputBackgroundColorProperty =
            BindableProperty.Create(nameof(InputBackgroundColor), typeof(Color), typeof(CustomEntry), Color.Default);

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color InputBackgroundColor { get => (Color)GetValue(InputBackgroundColorProperty); set => SetValue(InputBackgroundColorProperty, value); }
    }

    public class CustomPicker : Picker
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomPicker), Color.Default);
        public static readonly BindableProperty InputBackgroundColorProperty =
            BindableProperty.Create(nameof(InputBackgroundColor), typeof(Color), typeof(CustomPicker), Color.Default);
        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create(nameof(BorderRadius), typeof(double), typeof(CustomPicker), 0d);
        public static readonly BindableProperty RightImageProperty =
            BindableProperty.Create(nameof(RightImage), typeof(ImageSource), typeof(CustomPicker));

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color InputBackgroundColor { get => (Color)GetValue(InputBackgroundColorProperty); set => SetValue(InputBackgroundColorProperty, value); }
        public double BorderRadius { get => (double)GetValue(BorderRadiusProperty); set => SetValue(BorderRadiusProperty, value); }
        public ImageSource RightImage { get => (ImageSource)GetValue(RightImageProperty); set => SetValue(RightImageProperty, value); }
    }

    /// <summary>
    /// One segment of SegmentedButtons.
    /// </summary>
    public class SegmentedButtonOption
    {
        public string Label { get; set; }
    }

    /// <summary>
    /// A row of buttons, one per segment; tapping one makes it the SelectedSegment (an index, -1
    /// for none), which is shown bold and ticked. The buttons are enabled as the control is.
    /// </summary>
    public class SegmentedButtons : ContentView
    {
        public static readonly BindableProperty SegmentsProperty =
            BindableProperty.Create(nameof(Segments), typeof(IList<SegmentedButtonOption>), typeof(SegmentedButtons),
                propertyChanged: (b, o, n) => ((SegmentedButtons)b).BuildButtons());
        public static readonly BindableProperty SelectedSegmentProperty =
            BindableProperty.Create(nameof(SelectedSegment), typeof(int), typeof(SegmentedButtons), -1, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SegmentedButtons)b).ShowSelection());
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SegmentedButtons), Color.Default);
        public static readonly BindableProperty ShowBorderProperty =
            BindableProperty.Create(nameof(ShowBorder), typeof(bool), typeof(SegmentedButtons), false);

        private readonly StackLayout _row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };

        public SegmentedButtons()
        {
            Content = _row;
        }

        public IList<SegmentedButtonOption> Segments { get => (IList<SegmentedButtonOption>)GetValue(SegmentsProperty); set => SetValue(SegmentsProperty, value); }
        public int SelectedSegment { get => (int)GetValue(SelectedSegmentProperty); set => SetValue(SelectedSegmentProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }

        /// <summary>Raised by the platform's renderer when the selected segment has changed.</summary>
        public event EventHandler ValueChanged;

        public void SendValueChanged() => ValueChanged?.Invoke(this, EventArgs.Empty);

        private void BuildButtons()
        {
            _row.Children.Clear();
            var index = 0;
            foreach (var segment in Segments ?? new List<SegmentedButtonOption>())
            {
                var segmentIndex = index++;
                var button = new Button { Text = segment.Label, HorizontalOptions = LayoutOptions.FillAndExpand };
                button.SetBinding(IsEnabledProperty, new Binding(nameof(IsEnabled), source: this));
                button.Clicked += (sender, e) => SelectedSegment = segmentIndex;
                _row.Children.Add(button);
            }
            ShowSelection();
        }

        private void ShowSelection()
        {
            for (var i = 0; i < _row.Children.Count; i++)
            {
                var button = (Button)_row.Children[i];
                button.FontAttributes = i == SelectedSegment ? FontAttributes.Bold : FontAttributes.None;
                button.Text = Segments[i].Label + (i == SelectedSegment ? " \u2713" : string.Empty);
            }
        }
    }

    /// <summary>
    /// A WebView made with the signed-in user's access token and the page's address; the
    /// platform's renderer sends the token when it loads that address.
    /// </summary>
    public class HybridWebView : WebView
    {
        public HybridWebView()
        {
        }

        public HybridWebView(string accessToken, string url)
        {
            AccessToken = accessToken;
            OriginalUrl = url;
        }

        public string AccessToken { get; }

        public string OriginalUrl { get; }
    }

    /// <summary>
    /// Shows the PDF file at FilePath.
    /// </summary>
    public class PdfView : View
    {
        public static readonly BindableProperty FilePathProperty =
            BindableProperty.Create(nameof(FilePath), typeof(string), typeof(PdfView));

        public string FilePath { get => (string)GetValue(FilePathProperty); set => SetValue(FilePathProperty, value); }
    }

    /// <summary>
    /// A ListView whose rows can be measured again after their content changed size.
    /// </summary>
    public class CustomListView : ListView
    {
        /// <summary>
        /// Re-measures the row holding sender, or every row made so far when sender is in none.
        /// </summary>
        public void TriggerCellResize(object sender)
        {
            Element element = sender as Element;
            while (element != null && !(element is Cell))
            {
                element = element.Parent;
            }

            var cells = element is Cell cell ? new[] { cell } : TemplatedItems.OfType<Cell>().ToArray();
            foreach (var c in cells)
            {
                c.ForceUpdateSize();
            }
        }
    }

    /// <summary>
    /// A ScrollView that can put its offset back inside its content after the keyboard closed.
    /// </summary>
    public class CustomScrollView : ScrollView
    {
        public void FixOffset(Page page)
        {
            var maxY = Math.Max(0, ContentSize.Height - Height);
            if (ScrollY > maxY)
            {
                ScrollToAsync(ScrollX, maxY, false);
            }
        }
    }
}
