// Stand-in for Syncfusion.Xamarin.SfTabView (assembly Syncfusion.SfTabView.XForms): the tab view, with the
// bindable properties its callers set.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    /// <summary>One tab: its header (Title, IconFont) and the view it shows.</summary>
    public class SfTabItem : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SfTabItem));

        public static readonly BindableProperty IconFontProperty =
            BindableProperty.Create(nameof(IconFont), typeof(string), typeof(SfTabItem));

        public static readonly BindableProperty FontIconFontFamilyProperty =
            BindableProperty.Create(nameof(FontIconFontFamily), typeof(string), typeof(SfTabItem));

        /// <summary>
        /// ShowTabs never reads TitleFontColor or SelectionColor, so headers keep default colours,
        /// unlike Syncfusion's tab view, which colours them.
        /// </summary>
        public static readonly BindableProperty TitleFontColorProperty =
            BindableProperty.Create(nameof(TitleFontColor), typeof(Color), typeof(SfTabItem), Color.Default);

        public static readonly BindableProperty SelectionColorProperty =
            BindableProperty.Create(nameof(SelectionColor), typeof(Color), typeof(SfTabItem), Color.Default);

        /// <summary>
        /// Headers are rebuilt only when Items or SelectedIndex change, so a later Title change is
        /// not shown, unlike Syncfusion's tab view.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string IconFont
        {
            get { return (string)GetValue(IconFontProperty); }
            set { SetValue(IconFontProperty, value); }
        }

        public string FontIconFontFamily
        {
            get { return (string)GetValue(FontIconFontFamilyProperty); }
            set { SetValue(FontIconFontFamilyProperty, value); }
        }

        public Color TitleFontColor
        {
            get { return (Color)GetValue(TitleFontColorProperty); }
            set { SetValue(TitleFontColorProperty, value); }
        }

        public Color SelectionColor
        {
            get { return (Color)GetValue(SelectionColorProperty); }
            set { SetValue(SelectionColorProperty, value); }
        }
    }

    /// <summary>A row of tab headers over the selected tab; tapping a header selects its tab.</summary>
    [ContentProperty(nameof(Items))]
    public class SfTabView : ContentView
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfTabView)b).ShowTabs());

        /// <summary>
        /// ShowTabs ignores VisibleHeaderCount and TabHeaderBackgroundColor, so every header sits
        /// in one row in default colours. Syncfusion's tab view limits the headers shown and paints
        /// the header strip.
        /// </summary>
        public static readonly BindableProperty VisibleHeaderCountProperty =
            BindableProperty.Create(nameof(VisibleHeaderCount), typeof(int), typeof(SfTabView), 0);

        public static readonly BindableProperty TabHeaderBackgroundColorProperty =
            BindableProperty.Create(nameof(TabHeaderBackgroundColor), typeof(Color), typeof(SfTabView), Color.Default);

        public SfTabView()
        {
            Items = new ObservableCollection<SfTabItem>();
            Items.CollectionChanged += (s, e) => ShowTabs();
        }

        public ObservableCollection<SfTabItem> Items { get; }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public int VisibleHeaderCount
        {
            get { return (int)GetValue(VisibleHeaderCountProperty); }
            set { SetValue(VisibleHeaderCountProperty, value); }
        }

        public Color TabHeaderBackgroundColor
        {
            get { return (Color)GetValue(TabHeaderBackgroundColorProperty); }
            set { SetValue(TabHeaderBackgroundColorProperty, value); }
        }

        private void ShowTabs()
        {
            var headers = new StackLayout { Orientation = StackOrientation.Horizontal };
            for (var i = 0; i < Items.Count; i++)
            {
                var index = i;
                var header = new Button { Text = (i == SelectedIndex ? "> " : string.Empty) + Items[i].Title };
                header.Clicked += (s, e) => SelectedIndex = index;
                headers.Children.Add(header);
            }
            var layout = new StackLayout { Children = { headers } };
            if (SelectedIndex >= 0 && SelectedIndex < Items.Count)
            {
                var selected = Items[SelectedIndex];
                (selected.Parent as StackLayout)?.Children.Remove(selected);
                layout.Children.Add(selected);
            }
            Content = layout;
        }
    }
}
