/*
 * Builds the data template for the task color filter row: each filter item becomes a centered
 * stack with a bold bordered button above a small label. The item supplies the border color, count
 * and description. The page's own view model supplies the command, corner radius and size.
 */
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    public partial class HomePage : ContentPage
    {
        private DataTemplate CreateTaskColorFilterTemplate()
        {
            // The factory runs once per item, so each item gets its own layout, button and label.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center
                };

                var filterButton = new SfButton
                {
                    BorderWidth = 2d,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(2d),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 13d
                };
                filterButton.SetBinding(SfButton.BorderColorProperty, "BorderColor");
                // Inside the template the item is the binding context, so page-level values are
                // reached through the page's binding context with the page as source.
                filterButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.ApplyTaskColorFilterCommand", source: this));
                // The "." path passes the whole filter item to the command.
                filterButton.SetBinding(SfButton.CommandParameterProperty, new Binding("."));
                filterButton.SetBinding(SfBorder.CornerRadiusProperty, new Binding("BindingContext.TaskColorFilterCornerRadius", source: this));
                filterButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.TaskColorFilterSize", source: this));
                filterButton.SetBinding(SfButton.TextProperty, "Count");
                // Width and height share one bound size, so the button stays square.
                filterButton.SetBinding(VisualElement.WidthRequestProperty, new Binding("BindingContext.TaskColorFilterSize", source: this));
                layout.Children.Add(filterButton);

                var descriptionLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    FontSize = 8d
                };
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                layout.Children.Add(descriptionLabel);

                return layout;
            });
        }
    }
}
