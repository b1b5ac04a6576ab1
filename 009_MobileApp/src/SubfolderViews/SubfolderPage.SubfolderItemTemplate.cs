using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MobileApp.ViewModels;
using MobileApp.SubfolderViewModels;
using Application.MobileApp.DTOs;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;

namespace MobileApp.SubfolderViews
{
#if false // repeats the attribute of SubfolderPage.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class SubfolderPage : ContentPage
    {
#if false // repeat the SubfolderPage() and FindStaticResource of SubfolderPage.xaml.cs, which the build keeps
        public SubfolderPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Page resources are searched before application resources, so a key defined on the page
        /// overrides the app-wide one. A key found in neither returns null, and the casts below
        /// then leave that Style unset.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Xamarin.Forms.Application.Current?.Resources != null
                && Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
#endif

        /// <summary>
        /// Builds one subfolder card in code. Its own BindingContext is the subfolder item, so
        /// every plain binding below resolves against that item.
        /// </summary>
        private object LoadSubfolderItemTemplate()
        {
            var card = new Frame
            {
                Padding = new Thickness(5, 10)
            };
            // A dynamic resource is used so the card follows a theme swap at runtime, which a
            // one-time lookup would not.
            card.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackgroundColor");

            var tapGesture = new TapGestureRecognizer();
            // The command belongs to the page's view model, not the item, so the binding uses the
            // page as its source. Binding to the card's own context would look for the command on
            // the subfolder item and find nothing.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.SelectedSubFolderAsyncCommand", source: this));
            // The path "." passes the tapped subfolder item itself as the parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            card.GestureRecognizers.Add(tapGesture);

            var grid = new Grid
            {
                Margin = new Thickness(0, 0, 5, 0)
            };
            // The first column takes the remaining width so the name and portfolio shrink and
            // truncate. The three auto columns keep the counts and button at their natural size.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Name and portfolio
            var titleStack = new StackLayout();
            Grid.SetColumn(titleStack, 0);

            var nameRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0)
            };
            // The column is set on a child of a StackLayout, so the grid does not read it. This is
            // also true of the border just below.
            Grid.SetColumn(nameRow, 0);

            var notificationBorder = new SfBorder();
            Grid.SetColumn(notificationBorder, 0);
            notificationBorder.SetBinding(VisualElement.IsVisibleProperty, "IsNotificationIndicatorVisible");
            notificationBorder.Style = (Style)FindStaticResource("NotificationBorderStyle");
            nameRow.Children.Add(notificationBorder);

            var nameLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            nameRow.Children.Add(nameLabel);
            titleStack.Children.Add(nameRow);

            var portfolioLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = new Thickness(0, -8, 0, 0),
                MaxLines = 1
            };
            portfolioLabel.SetBinding(Label.TextProperty, "PortfolioName");
            portfolioLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            titleStack.Children.Add(portfolioLabel);
            grid.Children.Add(titleStack);

            // Collaborators
            var collaboratorsStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            // When hidden, this auto-width column collapses and the item count moves next to the
            // title.
            collaboratorsStack.SetBinding(VisualElement.IsVisibleProperty, "IsCollaboratorIconVisible");
            Grid.SetColumn(collaboratorsStack, 1);

            // A 24x24 box with a corner radius of 12, which is half its side, draws the count as a
            // circle.
            var collaboratorsBorder = new SfBorder
            {
                BackgroundColor = Color.FromRgb(35, 35, 35),
                BorderColor = Color.Transparent,
                HeightRequest = 24,
                WidthRequest = 24,
                CornerRadius = new Thickness(12)
            };
            var collaboratorsCountLabel = new Label
            {
                FontSize = 10,
                HorizontalOptions = LayoutOptions.Center
            };
            collaboratorsCountLabel.SetBinding(Label.TextProperty, "CollaboratorsCount");
            collaboratorsBorder.Content = collaboratorsCountLabel;
            collaboratorsStack.Children.Add(collaboratorsBorder);
            collaboratorsStack.Children.Add(new Label
            {
                FontFamily = "icons",
                Text = "\uE828"
            });
            grid.Children.Add(collaboratorsStack);

            // Item count
            var countStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(countStack, 2);

            var countBorder = new SfBorder
            {
                BackgroundColor = Color.FromRgb(35, 35, 35),
                BorderColor = Color.Transparent,
                HeightRequest = 24,
                WidthRequest = 24,
                CornerRadius = new Thickness(12)
            };
            var countLabel = new Label
            {
                FontSize = 10,
                HorizontalOptions = LayoutOptions.Center
            };
            countLabel.SetBinding(Label.TextProperty, "Count");
            countBorder.Content = countLabel;
            countStack.Children.Add(countBorder);
            countStack.Children.Add(new Label
            {
                FontFamily = "icons",
                Text = "\uE808"
            });
            grid.Children.Add(countStack);

            // Options
            var optionsButton = new SfButton();
            // Like the tap command, this binds through the page so the view model receives the
            // item. A tap on the button is handled by the button and does not count as a card tap.
            optionsButton.SetBinding(SfButton.CommandProperty,
                new Binding("BindingContext.OpenSubfolderOptionsPopupAsyncCommand", source: this));
            optionsButton.SetBinding(SfButton.CommandParameterProperty, new Binding("."));
            Grid.SetColumn(optionsButton, 3);
            optionsButton.SetBinding(VisualElement.IsVisibleProperty, "IsOptionsButtonVisible");
            optionsButton.WidthRequest = 24;
            optionsButton.HeightRequest = 24;
            optionsButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(12));

            var optionsLabel = new Label
            {
                Style = (Style)FindStaticResource("MediumIconLabelStyle"),
                Text = "\uE811",
                HorizontalOptions = LayoutOptions.Center
            };
            optionsButton.Content = optionsLabel;
            grid.Children.Add(optionsButton);

            card.Content = grid;
            return card;
        }
    }
}
