// Stands in for the CommunityToolkit.Maui.Markup package: fluent calls that bind and place a view built in code; each returns the view.
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Markup
{
    public static class BindableObjectExtensions
    {
        /// <summary>
        /// Binds the property to the path on the binding context.
        /// </summary>
        public static TBindable Bind<TBindable>(this TBindable bindable, BindableProperty targetProperty, string path) where TBindable : BindableObject
        {
            bindable.SetBinding(targetProperty, new Binding(path));
            return bindable;
        }
    }

    public static class GridRowColumnExtensions
    {
        public static TBindable Row<TBindable>(this TBindable bindable, int row) where TBindable : BindableObject
        {
            Grid.SetRow(bindable, row);
            return bindable;
        }
    }

    public static class ViewExtensions
    {
        public static TView Margin<TView>(this TView view, double left, double top, double right, double bottom) where TView : View
        {
            view.Margin = new Thickness(left, top, right, bottom);
            return view;
        }

        public static TView FillHorizontal<TView>(this TView view) where TView : View
        {
            view.HorizontalOptions = LayoutOptions.Fill;
            return view;
        }
    }
}
