// Stand-in for Syncfusion.Xamarin.SfPicker (assembly Syncfusion.SfPicker.XForms): the bindable selection, item
// display path and the look properties the XAML of the task manager sets.
using System.Collections;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Syncfusion.SfPicker.XForms
{
    /// <summary>
    /// SelectedItem follows SelectedIndex (null while nothing is selected); setting it to one of the items selects
    /// that item. In a picker with several columns (items that are lists) it holds the selected value of each column.
    /// </summary>
    public partial class SfPicker
    {
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfPicker), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfPicker)b).OnSelectedItemChanged(n));

        public static readonly BindableProperty SelectedItemTextColorProperty = ColorProperty(nameof(SelectedItemTextColor));
        public static readonly BindableProperty UnSelectedItemTextColorProperty = ColorProperty(nameof(UnSelectedItemTextColor));
        public static readonly BindableProperty HeaderBackgroundColorProperty = ColorProperty(nameof(HeaderBackgroundColor));
        public static readonly BindableProperty BorderColorProperty = ColorProperty(nameof(BorderColor));
        public static readonly BindableProperty SelectionBackgroundColorProperty = ColorProperty(nameof(SelectionBackgroundColor));
        public static readonly BindableProperty ColumnHeaderBackgroundColorProperty = ColorProperty(nameof(ColumnHeaderBackgroundColor));
        public static readonly BindableProperty ColumnHeaderTextColorProperty = ColorProperty(nameof(ColumnHeaderTextColor));

        public Color HeaderBackgroundColor { get { return (Color)GetValue(HeaderBackgroundColorProperty); } set { SetValue(HeaderBackgroundColorProperty, value); } }
        public Color BorderColor { get { return (Color)GetValue(BorderColorProperty); } set { SetValue(BorderColorProperty, value); } }
        public Color SelectionBackgroundColor { get { return (Color)GetValue(SelectionBackgroundColorProperty); } set { SetValue(SelectionBackgroundColorProperty, value); } }
        public Color ColumnHeaderBackgroundColor { get { return (Color)GetValue(ColumnHeaderBackgroundColorProperty); } set { SetValue(ColumnHeaderBackgroundColorProperty, value); } }
        public Color ColumnHeaderTextColor { get { return (Color)GetValue(ColumnHeaderTextColorProperty); } set { SetValue(ColumnHeaderTextColorProperty, value); } }

        /// <summary>The property of an item that is shown; the whole item when unset.</summary>
        public string DisplayMemberPath { get; set; }

        public bool EnableLooping { get; set; }

        public bool ShowHeader { get; set; }

        public bool ShowColumnHeader { get; set; }

        public object ColumnHeaderText { get; set; }

        private void OnSelectedIndexChanged()
        {
            if (!(Items().FirstOrDefault() is IList))
                SelectedItem = Items().ElementAtOrDefault(SelectedIndex);
            Render();
        }

        private void OnSelectedItemChanged(object item)
        {
            var index = System.Array.IndexOf(Items(), item);
            if (index >= 0 || item == null)
                SelectedIndex = index;
        }

        private string ItemText(object item)
        {
            if (item == null || string.IsNullOrEmpty(DisplayMemberPath))
                return item?.ToString();
            return item.GetType().GetRuntimeProperty(DisplayMemberPath)?.GetValue(item)?.ToString() ?? item.ToString();
        }

        private static BindableProperty ColorProperty(string name) =>
            BindableProperty.Create(name, typeof(Color), typeof(SfPicker), Color.Default);
    }
}
