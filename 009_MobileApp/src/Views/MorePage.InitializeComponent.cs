using MobileApp.ViewModels;
using Plugin.LocalNotifications;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using XamEffects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
	public partial class MorePage : ContentPage
	{
		Grid grid_school, grid_myclass, grid_chat, grid_skud, grid_add_edu, grid_settings, grid_accounts, grid_faq, grid_feedback, grid_about, grid_exit;
		Label school, myclass, chat, skud, add_edu, settings, accounts, faq, feedback, about, exit;

#if false // repeats the MorePage() of MorePage.xaml.cs, which the build keeps
		public MorePage ()
		{
			InitializeComponent ();
		}
#endif

		private void InitializeComponent ()
		{
			NavigationPage.SetTitleView (this, new Label { Text = "Меню", Style = GetStyle ("page_title") });

			var content = new Grid
			{
				RowSpacing = 0,
				Padding = new Thickness (0, 5, 0, 5),
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			// The background follows the light or dark theme through the app-level colour
			// resources, so both keys must exist.
			content.SetAppThemeColor (VisualElement.BackgroundColorProperty,
				(Color)Application.Current.Resources["background_page_light"],
				(Color)Application.Current.Resources["background_page_dark"]);
			// Eleven Auto rows cover indices 0 to 10. Row 4 holds no item, so an Auto row with no
			// children takes no height and leaves no gap.
			for (int row = 0; row < 11; row++)
			{
				content.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			}

			school = CreateMenuLabel ("Школа");
			grid_school = CreateMenuItem (0, CreateThemedIcon ("school_light", "school_dark"), school);
			content.Children.Add (grid_school);

			myclass = CreateMenuLabel ("Класс");
			grid_myclass = CreateMenuItem (1, CreateThemedIcon ("classes_light", "classes_dark"), myclass);
			content.Children.Add (grid_myclass);

			chat = CreateMenuLabel ("Сообщения");
			grid_chat = CreateMenuItem (2, CreateThemedIcon ("chat_light", "chat_dark"), chat);
			content.Children.Add (grid_chat);

			skud = CreateMenuLabel ("Проходы");
			grid_skud = CreateMenuItem (3, CreateThemedIcon ("skud_light", "skud_dark"), skud);
			content.Children.Add (grid_skud);

			add_edu = CreateMenuLabel ("Дополнительное образование");
			// Unlike the other entries, this icon is a single image and does not change with the
			// theme.
			grid_add_edu = CreateMenuItem (5, new Image { Source = "round2" }, add_edu);
			// This entry is built and placed in row 5 but starts hidden, so it takes no height
			// until IsVisible is set.
			grid_add_edu.IsVisible = false;
			content.Children.Add (grid_add_edu);

			settings = CreateMenuLabel ("Настройки");
			grid_settings = CreateMenuItem (6, CreateThemedIcon ("settings_light", "settings_dark"), settings);
			content.Children.Add (grid_settings);

			accounts = CreateMenuLabel ("Управление аккаунтами");
			grid_accounts = CreateMenuItem (7, CreateThemedIcon ("profiles_light", "profiles_dark"), accounts);
			content.Children.Add (grid_accounts);

			faq = CreateMenuLabel ("Вопросы и ответы");
			grid_faq = CreateMenuItem (8, CreateThemedIcon ("faq_light", "faq_dark"), faq);
			content.Children.Add (grid_faq);

			feedback = CreateMenuLabel ("Обратная связь");
			grid_feedback = CreateMenuItem (9, CreateThemedIcon ("feedback_light", "feedback_dark"), feedback);
			content.Children.Add (grid_feedback);

			about = CreateMenuLabel ("О приложении");
			grid_about = CreateMenuItem (10, CreateThemedIcon ("info_light", "info_dark"), about);
			content.Children.Add (grid_about);

			exit = new Label
			{
				Text = "Выход",
				FontSize = 14,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				Margin = new Thickness (0, 0, 20, 0)
			};
			// Logout gets its own red text colours per theme instead of the shared label style,
			// which sets it apart from the other entries.
			exit.SetAppThemeColor (Label.TextColorProperty, Color.FromHex ("#7c0000"), Color.FromHex ("#cc0000"));

			var exitIcon = CreateThemedIcon ("exit_light", "exit_dark");
			exitIcon.Style = GetStyle ("morepage_Image");

			var exitStack = new StackLayout { Style = GetStyle ("morepage_stack") };
			exitStack.Children.Add (exitIcon);
			exitStack.Children.Add (exit);

			grid_exit = new Grid
			{
				RowSpacing = 0,
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Padding = new Thickness (0)
			};
			grid_exit.SetValue (TouchEffect.ColorProperty, Color.LightGray);
			// Every entry binds the same "TapCommand" path, so all taps resolve against the page's
			// BindingContext.
			grid_exit.SetBinding (Commands.TapProperty, "TapCommand");
			// Row 11 is past the eleven defined rows. EndAndExpand on this grid pushes logout
			// below the other entries.
			Grid.SetRow (grid_exit, 11);
			grid_exit.Children.Add (exitStack);
			content.Children.Add (grid_exit);

			Content = content;
		}

		private static Style GetStyle (string key)
		{
			// The ResourceDictionary indexer throws when the key is missing. The cast fails if the
			// resource is not a Style.
			return (Style)Application.Current.Resources[key];
		}

		private static Image CreateThemedIcon (string light, string dark)
		{
			var image = new Image ();
			// The two resource names become the image source depending on the current app theme,
			// and the image updates when the theme changes.
			image.SetOnAppTheme<ImageSource> (Image.SourceProperty, light, dark);
			return image;
		}

		private static Label CreateMenuLabel (string text)
		{
			return new Label { Text = text, Style = GetStyle ("morepage_Label") };
		}

		private static Grid CreateMenuItem (int row, Image icon, Label label)
		{
			var grid = new Grid ();
			// This sets the touch highlight colour that XamEffects shows on press.
			grid.SetValue (TouchEffect.ColorProperty, Color.LightGray);
			grid.SetBinding (Commands.TapProperty, "TapCommand");
			grid.Style = GetStyle ("morepage_grid");
			Grid.SetRow (grid, row);

			var stack = new StackLayout { Style = GetStyle ("morepage_stack") };
			icon.Style = GetStyle ("morepage_Image");
			stack.Children.Add (icon);
			stack.Children.Add (label);

			grid.Children.Add (stack);
			return grid;
		}
	}
}
