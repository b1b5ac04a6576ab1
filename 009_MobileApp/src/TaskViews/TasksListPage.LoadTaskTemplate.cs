/*
 * Builds, in code, the visual tree for one task card: a themed Frame holding a grid with a
 * coloured side bar and a body of three rows (title, details with indicator glyphs, and a footer
 * with location text and a finish panel). Bindings without an explicit source resolve against the
 * card's BindingContext, which is the task item. The select and finish commands are reached
 * through TaskList's BindingContext instead. Colours and styles come from dynamic resources, so
 * they follow later changes to the resource dictionary.
 */
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TasksListPage : ContentPage
	{
		public TasksListPage()
		{
			// InitializeComponent assigns named XAML elements such as TaskList, which the command
			// bindings below capture as their source, so it must run before any card is built.
			InitializeComponent();
		}

		/// <summary>
		/// Every call creates a fresh set of views, so no control is shared between cards; the
		/// finished Frame is returned typed as object.
		/// </summary>
		private object LoadTaskTemplate()
		{
			var card = new Frame
			{
				CornerRadius = 5,
				Padding = new Thickness(0)
			};
			// A dynamic resource is looked up by key and re-applied whenever that key's value
			// changes, unlike a one-time static assignment.
			card.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackgroundColor");

			var cardGrid = new Grid
			{
				IsVisible = true,
				ColumnSpacing = 0
			};
			var selectTap = new TapGestureRecognizer();
			// The card's own BindingContext is the task item, so the command is found on the
			// list's BindingContext, the page-level object, via the TaskList source.
			selectTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedTaskAsyncCommand", source: TaskList));
			// The "." path passes the whole task item as the command parameter, telling the
			// command which task was tapped.
			selectTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			cardGrid.GestureRecognizers.Add(selectTap);
			// The Auto column sizes to the 3-unit colour bar, and the Star column gives the body
			// all remaining width.
			cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var colorBar = new BoxView { WidthRequest = 3 };
			colorBar.SetBinding(BoxView.ColorProperty, "Color");
			Grid.SetColumn(colorBar, 0);
			cardGrid.Children.Add(colorBar);

			var body = new StackLayout { Padding = new Thickness(5) };
			body.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackgroundColor");
			Grid.SetColumn(body, 1);

			var contentGrid = new Grid();
			// The two Star rows split the height left after the Auto footer row equally between
			// the title and details rows.
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			// Title row
			var titleRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(5, 0)
			};
			Grid.SetColumn(titleRow, 0);
			Grid.SetRow(titleRow, 0);

			var notificationBorder = new SfBorder();
			Grid.SetColumn(notificationBorder, 0);
			// The border is shown only while the item reports IsNotificationIndicatorVisible as
			// true.
			notificationBorder.SetBinding(VisualElement.IsVisibleProperty, "IsNotificationIndicatorVisible");
			notificationBorder.SetDynamicResource(VisualElement.StyleProperty, "NotificationBorderStyle");
			titleRow.Children.Add(notificationBorder);

			var titleLabel = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 1
			};
			titleLabel.SetBinding(Label.TextProperty, "Title");
			titleRow.Children.Add(titleLabel);
			contentGrid.Children.Add(titleRow);

			// Details row
			var detailsRow = new StackLayout { Orientation = StackOrientation.Horizontal };
			Grid.SetColumn(detailsRow, 0);
			Grid.SetRow(detailsRow, 1);

			var daysLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				LineBreakMode = LineBreakMode.TailTruncation,
				Margin = new Thickness(5, 0),
				MaxLines = 1
			};
			daysLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			daysLabel.SetBinding(Label.TextProperty, "DaysDescription");
			detailsRow.Children.Add(daysLabel);

			// EndAndExpand pushes the indicator group to the right end of the details row, leaving
			// the days label on the left.
			var indicators = new StackLayout
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(5, 0)
			};

			// The glyph comes from the "icons" font family, and the label appears only when
			// IsReminderVisible is true.
			var reminderIcon = new Label
			{
				FontFamily = "icons",
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				Margin = new Thickness(5, 0),
				Text = "\uE835"
			};
			reminderIcon.SetBinding(VisualElement.IsVisibleProperty, "IsReminderVisible");
			reminderIcon.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			indicators.Children.Add(reminderIcon);

			// Same pattern as the label above, but visibility follows IsRecurrenceIconVisible.
			var recurrenceIcon = new Label
			{
				FontFamily = "icons",
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				Margin = new Thickness(5, 0),
				Text = "\uE812"
			};
			recurrenceIcon.SetBinding(VisualElement.IsVisibleProperty, "IsRecurrenceIconVisible");
			recurrenceIcon.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			indicators.Children.Add(recurrenceIcon);

			var subtasks = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(5, 0)
			};
			// The negative horizontal margin pulls the count toward its neighbouring glyph,
			// offsetting part of the container's spacing.
			var subtasksCount = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				Margin = new Thickness(-5, 0)
			};
			subtasksCount.SetBinding(Label.TextProperty, "SubtasksCount");
			subtasks.Children.Add(subtasksCount);
			var subtasksIcon = new Label
			{
				FontFamily = "icons",
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Text = "\uE80C"
			};
			subtasksIcon.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			subtasks.Children.Add(subtasksIcon);
			indicators.Children.Add(subtasks);

			// Mirrors the subtasks group: a bound count beside an icon glyph, with no visibility
			// binding, so it is always shown.
			var comments = new StackLayout { Orientation = StackOrientation.Horizontal };
			var commentsCount = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				Margin = new Thickness(-5, 0)
			};
			commentsCount.SetBinding(Label.TextProperty, "CommentsCount");
			comments.Children.Add(commentsCount);
			var commentsIcon = new Label
			{
				FontFamily = "icons",
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Text = "\uE815"
			};
			commentsIcon.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			comments.Children.Add(commentsIcon);
			indicators.Children.Add(comments);

			detailsRow.Children.Add(indicators);
			contentGrid.Children.Add(detailsRow);

			// Footer row
			var footerRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(5, 0)
			};
			// Spanning both columns gives the footer the full content width, since only column 0
			// is used by the rows above.
			Grid.SetColumnSpan(footerRow, 2);
			Grid.SetRow(footerRow, 2);

			var location = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Start,
				Orientation = StackOrientation.Horizontal
			};
			var portfolioLabel = new Label { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) };
			portfolioLabel.SetBinding(Label.TextProperty, "PortfolioName");
			portfolioLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			location.Children.Add(portfolioLabel);
			// A fixed ">" label separates the portfolio name from the project name, forming a
			// short location path.
			var separatorLabel = new Label
			{
				Text = ">",
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
			};
			separatorLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			location.Children.Add(separatorLabel);
			var projectLabel = new Label { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) };
			projectLabel.SetBinding(Label.TextProperty, "ProjectName");
			projectLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			location.Children.Add(projectLabel);
			footerRow.Children.Add(location);

			// On the right edge, the -10 margin equals the body's padding of 5 plus the footer's
			// margin of 5, and the vertical -5 matches the body padding, so the panel reaches the
			// card's lower right corner; only the top-left corner is rounded.
			var finishPanel = new Xamarin.Forms.PancakeView.PancakeView
			{
				Padding = new Thickness(20, 0),
				Margin = new Thickness(-10, -5),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.End,
				CornerRadius = new CornerRadius(5, 0, 0, 0)
			};
			// The panel background is bound per item through FinishCheckBoxColor.
			finishPanel.SetBinding(VisualElement.BackgroundColorProperty, "FinishCheckBoxColor");
			var finishTap = new TapGestureRecognizer();
			// Tapping the panel and pressing the button below both route to the same command with
			// the same item.
			finishTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.FinishTaskAsyncCommand", source: TaskList));
			finishTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			finishPanel.GestureRecognizers.Add(finishTap);

			var finishContent = new StackLayout();

			var finishButton = new ImageButton
			{
				HeightRequest = 20,
				WidthRequest = 20,
				CornerRadius = 10,
				Margin = new Thickness(3)
			};
			finishButton.SetDynamicResource(ImageButton.BorderColorProperty, "PrimaryTextColor");
			finishButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.FinishTaskAsyncCommand", source: TaskList));
			finishButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
			// The finish button and the avatar have separate visibility flags, so the item decides
			// whether either, both or neither appear.
			finishButton.SetBinding(VisualElement.IsVisibleProperty, "IsPersonalCheckVisible");
			finishButton.SetDynamicResource(VisualElement.StyleProperty, "FinishTaskImageButtonStyle");
			var finishGlyph = new FontImageSource
			{
				FontFamily = "icons",
				Glyph = "\uE823"
			};
			finishGlyph.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryTextColor");
			finishButton.Source = finishGlyph;
			finishContent.Children.Add(finishButton);

			var avatar = new SfAvatarView
			{
				ContentType = ContentType.Initials,
				AvatarShape = AvatarShape.Circle,
				Margin = new Thickness(0, 2),
				HorizontalOptions = LayoutOptions.Start,
				InitialsType = InitialsType.DoubleCharacter,
				AvatarSize = AvatarSize.ExtraSmall,
				VerticalOptions = LayoutOptions.Center,
				AvatarColorMode = AvatarColorMode.DarkBackground
			};
			avatar.SetBinding(VisualElement.IsVisibleProperty, "IsCollaboratorInitialsVisible");
			// Initials are derived from UserFullName; DoubleCharacter asks the control for two
			// letters.
			avatar.SetBinding(SfAvatarView.AvatarNameProperty, "UserFullName");
			avatar.SetValue(SfBorder.BorderColorProperty, Color.Transparent);
			finishContent.Children.Add(avatar);

			finishPanel.Content = finishContent;
			footerRow.Children.Add(finishPanel);
			contentGrid.Children.Add(footerRow);

			// Assembly runs inside out: content grid into body, body into card grid, card grid
			// into the Frame that is returned.
			body.Children.Add(contentGrid);
			cardGrid.Children.Add(body);
			card.Content = cardGrid;
			return card;
		}
	}
}
