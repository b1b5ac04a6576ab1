using Xamarin.Forms;

namespace MobileApp.Views
{
    /// <summary>
    /// The item templates of the code-built HomePage (HomePage.InitializeComponent.cs): a pupil card of the
    /// carousel, and the news card of HomePage.NewsItemTemplate.cs for the list.
    /// </summary>
    public partial class HomePage
    {
        class CarouselItemTemplate
        {
            public object[] parentValues;
            public HomePage root;

            /// <summary>
            /// A round badge with the pupil's initials (UserProfile.ShortName).
            /// </summary>
            public object LoadDataTemplate()
            {
                var initials = new Label { FontSize = 24, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                initials.SetBinding(Label.TextProperty, "ShortName");
                initials.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["primary_text_light"], (Color)Application.Current.Resources["primary_text_dark"]);
                return new Frame
                {
                    WidthRequest = 80,
                    HeightRequest = 80,
                    CornerRadius = 40,
                    Padding = 0,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.FromHex("#E9F0F5"),
                    Content = initials
                };
            }
        }

        class JournalItemTemplate
        {
            public object[] parentValues;
            public HomePage root;

            public object LoadDataTemplate()
            {
                return root.CreateNewsItem();
            }
        }
    }
}
