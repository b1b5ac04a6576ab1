/*
 * Builds each folder row in code as a horizontal stack holding a round count badge and a name
 * label, bound to the item's Count and Name. Tapping a row runs the SelectedFolderAsyncCommand on
 * Home's BindingContext, with the row's item as the parameter.
 */
using Syncfusion.XForms.Border;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    public partial class HomePage : ContentPage
    {
        private DataTemplate CreateFolderItemTemplate()
        {
            // Passing the method, not a view, lets the template build a fresh set of controls for
            // each row.
            return new DataTemplate(LoadFolderItem);
        }

        private object LoadFolderItem()
        {
            var itemLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            var tapGesture = new TapGestureRecognizer();
            // The row's BindingContext is the folder item, so the command path is resolved against
            // Home instead.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.SelectedFolderAsyncCommand", source: Home));
            // The path "." passes the whole bound item as the parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            itemLayout.GestureRecognizers.Add(tapGesture);

            var countBorder = new SfBorder
            {
                BackgroundColor = Color.FromRgb(35, 35, 35),
                BorderColor = Color.Transparent,
                HeightRequest = 24d,
                WidthRequest = 24d,
                CornerRadius = new Thickness(12d)
            };

            var countLabel = new Label
            {
                FontSize = 10d,
                HorizontalOptions = LayoutOptions.Center
            };
            countLabel.SetBinding(Label.TextProperty, new Binding("Count"));
            countBorder.Content = countLabel;
            itemLayout.Children.Add(countBorder);

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            itemLayout.Children.Add(nameLabel);

            return itemLayout;
        }
    }
}
