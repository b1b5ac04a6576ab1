/*
 * Builds the item template for sub-folder rows: each item becomes a horizontal row with a round
 * count badge and its name, and tapping the row runs the page view model's sub-folder command with
 * that item.
 */
using MobileApp.TaskViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application.MobileApp.Interfaces;
using Application.MobileApp.DTOs;
using Application.MobileApp.Events;
using Syncfusion.XForms.Border;

namespace MobileApp.TaskViews
{
    public partial class HomePage : ContentPage
    {
        private DataTemplate CreateSubFolderTemplate()
        {
            // The factory runs once per realized item, so every row gets its own views and gesture
            // recognizer.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                // The binding source is the page, so this path reaches the view model rather than
                // the row's item.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.SelectedSubFolderAsyncCommand", source: this));
                // Path "." passes the tapped item itself as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                var countLabel = new Label
                {
                    FontSize = 10,
                    HorizontalOptions = LayoutOptions.Center
                };
                countLabel.SetBinding(Label.TextProperty, "Count");

                // Corner radius 12 is half the 24-unit size, making the badge a circle.
                var countBorder = new SfBorder
                {
                    BackgroundColor = Color.FromRgb(0x23, 0x23, 0x23),
                    BorderColor = Color.Transparent,
                    HeightRequest = 24,
                    WidthRequest = 24,
                    CornerRadius = new Thickness(12),
                    Content = countLabel
                };

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "Name");

                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                layout.GestureRecognizers.Add(tapGesture);
                layout.Children.Add(countBorder);
                layout.Children.Add(nameLabel);

                return layout;
            });
        }
    }
}
