using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
#if false // repeats the attribute of TaskDetailPage.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class TaskDetailPage : ContentPage
    {
#if false // repeats the TaskDetailPage() of TaskDetailPage.xaml.cs, which the build keeps
        public TaskDetailPage()
        {
            InitializeComponent();
        }
#endif

        /// <summary>
        /// Builds one comment card per item; the closure runs once per card, so every card gets its
        /// own controls and its binding context is the comment item.
        /// </summary>
        private DataTemplate CreateTaskCommentTemplate()
        {
            return new DataTemplate(() =>
            {
                var card = new Frame
                {
                    Padding = new Thickness(10),
                    Margin = new Thickness(0, 5)
                };
                // Dynamic resources follow later changes to the resource dictionaries, such as a
                // theme switch, without rebuilding the card.
                card.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackgroundColor");

                var content = new StackLayout { Padding = new Thickness(0) };

                var header = new StackLayout { Orientation = StackOrientation.Horizontal };

                var initialsBorder = new SfBorder();
                initialsBorder.SetDynamicResource(SfBorder.BackgroundColorProperty, "SaturatedPrimaryColor");
                initialsBorder.SetValue(SfBorder.BorderWidthProperty, 0d);
                initialsBorder.Style = FindStyle("BaseInitialsBorderStyle");

                var initialsIcon = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "\uE808",
                    Style = FindStyle("MediumIconLabelStyle")
                };
                initialsBorder.Content = initialsIcon;
                header.Children.Add(initialsBorder);

                var userNameLabel = new Label { FontAttributes = FontAttributes.Bold };
                userNameLabel.SetBinding(Label.TextProperty, "UserFullName");
                userNameLabel.VerticalOptions = LayoutOptions.Center;
                header.Children.Add(userNameLabel);

                var deleteButton = new ImageButton();
                // The card's binding context is the comment, so the command is reached through the
                // page element named "TaskDetail". FindByName runs when each card is built, so
                // that name must already resolve by then.
                deleteButton.SetBinding(ImageButton.CommandProperty,
                    new Binding("BindingContext.DeleteTaskCommentAsyncCommand", source: FindByName("TaskDetail")));
                // "." passes the whole comment item to the delete command, not a single property.
                deleteButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
                deleteButton.HeightRequest = 40;
                deleteButton.HorizontalOptions = LayoutOptions.EndAndExpand;
                // Visibility follows the item's IsDeleteVisible, so the button shows only when the
                // item allows deletion.
                deleteButton.SetBinding(VisualElement.IsVisibleProperty, "IsDeleteVisible");
                deleteButton.Padding = new Thickness(5, 0);
                deleteButton.VerticalOptions = LayoutOptions.Center;
                deleteButton.Source = new FontImageSource
                {
                    FontFamily = "icons",
                    Glyph = "\uE824"
                };
                header.Children.Add(deleteButton);

                content.Children.Add(header);

                var commentLabel = new Label();
                commentLabel.SetBinding(Label.TextProperty, "Comment");
                content.Children.Add(commentLabel);

                var createdLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                };
                createdLabel.SetBinding(Label.TextProperty, "CreatedText");
                createdLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
                createdLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                content.Children.Add(createdLabel);

                card.Content = content;
                return card;
            });
        }

        /// <summary>
        /// Looks up the page's own resources first, then falls back to the application's. The
        /// fallback indexer throws when the key is in neither, and the cast throws when the value
        /// is not a Style.
        /// </summary>
        private Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Style)value;
            }

            return (Style)Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
