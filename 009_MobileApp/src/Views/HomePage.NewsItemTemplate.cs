/*
 * Builds, in code, the visual tree for one entry in a news list: a rounded, shadowless frame
 * holding a vertical stack of a title, an HTML short text and a formatted start date. Each label
 * binds to the item's Title, ShortContent or StartDate. Each colour has a light and a dark value,
 * found first in the page's resources and then in the application's.
 */
using MobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileApp.Views
{
    public partial class HomePage : ContentPage
    {
        //само съдържание на страницата

        public DataTemplate NewsItemTemplate => new DataTemplate(CreateNewsItem);

        /// <summary>
        /// The template calls this factory for each item it shows, so every item gets its own set
        /// of controls.
        /// </summary>
        private object CreateNewsItem()
        {
            var frame = new Frame
            {
                HasShadow = false,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                CornerRadius = 10f
            };
            // The frame's background follows the app's light or dark theme.
            frame.SetOnAppTheme(VisualElement.BackgroundColorProperty,
                FindThemeResource("NewsFrame_BackgroundColor_light"),
                FindThemeResource("NewsFrame_BackgroundColor_dark"));

            var splashNews = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10)
            };

            // The frame gets its own name scope, so each item registers its own "SplashNews" and
            // repeated items do not share one name.
            var nameScope = new NameScope();
            NameScope.SetNameScope(frame, nameScope);
            ((INameScope)nameScope).RegisterName("SplashNews", splashNews);
            if (splashNews.StyleId == null)
                splashNews.StyleId = "SplashNews";

            var titleLabel = new Label { FontSize = 16 };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            titleLabel.SetOnAppTheme(Label.TextColorProperty,
                FindThemeResource("NewsFrame_Title_TextColor_light"),
                FindThemeResource("NewsFrame_Title_TextColor_dark"));
            splashNews.Children.Add(titleLabel);

            // TextType.Html makes the label render the bound ShortContent as HTML markup rather
            // than as plain text.
            var shortContentLabel = new Label { FontSize = 15, TextType = TextType.Html };
            shortContentLabel.SetBinding(Label.TextProperty, "ShortContent");
            shortContentLabel.SetOnAppTheme(Label.TextColorProperty,
                FindThemeResource("NewsFrame_ShortContent_TextColor_light"),
                FindThemeResource("NewsFrame_ShortContent_TextColor_dark"));
            splashNews.Children.Add(shortContentLabel);

            var startDateLabel = new Label { FontSize = 15 };
            // Day and month are zero-padded and joined by dots, so day 5 of month 3 shows as
            // "05.03." followed by the four-digit year.
            startDateLabel.SetBinding(Label.TextProperty, "StartDate", stringFormat: "{0:dd.MM.yyyy}");
            startDateLabel.SetOnAppTheme(Label.TextColorProperty,
                FindThemeResource("NewsFrame_StartDate_TextColor_light"),
                FindThemeResource("NewsFrame_StartDate_TextColor_dark"));
            splashNews.Children.Add(startDateLabel);

            frame.Content = splashNews;
            return frame;
        }

        /// <summary>
        /// A key found in the page's resources wins over the same key in the application's
        /// resources. A key found in neither returns null instead of throwing.
        /// </summary>
        private object FindThemeResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
