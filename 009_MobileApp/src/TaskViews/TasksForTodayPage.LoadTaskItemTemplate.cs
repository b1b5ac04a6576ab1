/*
 * Builds, entirely in code, the visual tree for one task card and returns its root Frame. The card
 * is a two-column grid: a thin colored strip on the left, and an information area on the right
 * with three rows for the title, days text with status icons, and the portfolio/project path with
 * the finish controls. Plain-name bindings resolve against the BindingContext the frame passes
 * down to its children. Command bindings instead take their source from the page element named
 * "TasksForToday" and pass the card's own context as the parameter. Theme colors come from dynamic
 * resources, so they follow later changes to those resource keys.
 */
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MobileApp.TaskViews
{
	public partial class TasksForTodayPage : ContentPage
	{
		/// <summary>
		/// Each call creates a brand-new set of controls, so the returned tree is never shared
		/// between cards. Values that are not bound are fixed when the tree is built.
		/// </summary>
		private object LoadTaskItemTemplate()
		{
			// The card background is a dynamic resource rather than a fixed color, so it
			// re-resolves if "CardBackgroundColor" is replaced in the resource dictionaries. Zero
			// padding lets the color strip reach the frame's edges.
			Frame currentItemsFrame = new Frame();
			currentItemsFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackgroundColor");
			currentItemsFrame.SetValue(Frame.CornerRadiusProperty, 5f);
			currentItemsFrame.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));

			Grid currentItemGrid = new Grid();
			currentItemGrid.SetValue(VisualElement.IsVisibleProperty, true);
			currentItemGrid.SetValue(Grid.ColumnSpacingProperty, 0d);
			TapGestureRecognizer currentItemTapGestureRecognizer = new TapGestureRecognizer();
			// The command lives on the BindingContext of the element named "TasksForToday", not on
			// the card's item. The source is therefore looked up by name on this page when the
			// template is built. If no element has that name, the source is null and the binding
			// yields no command.
			currentItemTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedTaskAsyncCommand", source: this.FindByName<object>("TasksForToday")));
			// The "." path passes the card's whole BindingContext object to the command, not one
			// of its properties.
			currentItemTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			currentItemGrid.GestureRecognizers.Add(currentItemTapGestureRecognizer);
			// An "auto" column takes only its content's width, here the 3-unit strip. The "*"
			// column takes all remaining width.
			ColumnDefinition currentItemColorColumn = new ColumnDefinition {Width=(GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")};
			currentItemGrid.ColumnDefinitions.Add(currentItemColorColumn);
			ColumnDefinition informationColumn = new ColumnDefinition {Width=(GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")};
			currentItemGrid.ColumnDefinitions.Add(informationColumn);

			BoxView taskColorBoxView = new BoxView();
			// Colors the strip from the item's Color property, giving each task a 3-unit-wide
			// colored edge in column 0.
			taskColorBoxView.SetBinding(BoxView.ColorProperty, "Color");
			taskColorBoxView.SetValue(Grid.ColumnProperty, 0);
			taskColorBoxView.SetValue(VisualElement.WidthRequestProperty, 3d);
			currentItemGrid.Children.Add(taskColorBoxView);

			StackLayout currentItemInformationStackLayout = new StackLayout();
			// Repeats the card background so the information area matches the frame. The padding
			// of 5 on every side insets the text from the strip and the frame edges.
			currentItemInformationStackLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackgroundColor");
			currentItemInformationStackLayout.SetValue(Grid.ColumnProperty, 1);
			currentItemInformationStackLayout.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(5));

			Grid currentItemInformationGrid = new Grid();
			// Rows 0 and 1 ("*") share the leftover height equally. Row 2 ("auto") sizes to the
			// portfolio line and finish controls, and column 1 ("auto") sizes to whatever is
			// placed in it.
			RowDefinition titleRow = new RowDefinition {Height=(GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")};
			currentItemInformationGrid.RowDefinitions.Add(titleRow);
			RowDefinition daysRow = new RowDefinition {Height=(GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")};
			currentItemInformationGrid.RowDefinitions.Add(daysRow);
			RowDefinition portfolioRow = new RowDefinition {Height=(GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")};
			currentItemInformationGrid.RowDefinitions.Add(portfolioRow);
			ColumnDefinition titleColumn = new ColumnDefinition {Width=(GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")};
			currentItemInformationGrid.ColumnDefinitions.Add(titleColumn);
			ColumnDefinition statusIconsColumn = new ColumnDefinition {Width=(GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")};
			currentItemInformationGrid.ColumnDefinitions.Add(statusIconsColumn);

			StackLayout titleStackLayout = new StackLayout();
			titleStackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			titleStackLayout.SetValue(Grid.ColumnProperty, 0);
			titleStackLayout.SetValue(Grid.RowProperty, 0);
			titleStackLayout.SetValue(View.MarginProperty, new Thickness(5, 0));
			Label titleLabel = new Label();
			// Tail truncation together with MaxLines 1 keeps a long title to a single line ending
			// in an ellipsis, so it never pushes the rows taller.
			titleLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
			titleLabel.SetValue(Label.MaxLinesProperty, 1);
			titleLabel.SetBinding(Label.TextProperty, "Title");
			titleStackLayout.Children.Add(titleLabel);
			currentItemInformationGrid.Children.Add(titleStackLayout);

			// Row 1 holds the days text on the left and, appended later, the status icon group in
			// the same horizontal stack.
			StackLayout daysStackLayout = new StackLayout();
			daysStackLayout.SetValue(Grid.ColumnProperty, 0);
			daysStackLayout.SetValue(Grid.RowProperty, 1);
			daysStackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			Label daysDescriptionLabel = new Label();
			daysDescriptionLabel.SetValue(Label.FontSizeProperty, 14d);
			daysDescriptionLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
			daysDescriptionLabel.SetValue(View.MarginProperty, new Thickness(5, 0));
			daysDescriptionLabel.SetValue(Label.MaxLinesProperty, 1);
			daysDescriptionLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			daysDescriptionLabel.SetBinding(Label.TextProperty, "DaysDescription");
			daysStackLayout.Children.Add(daysDescriptionLabel);

			StackLayout statusLayout = new StackLayout();
			// EndAndExpand makes this group take the leftover width in the horizontal stack and
			// sit at its right end. That pushes the icons away from the days text.
			statusLayout.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
			statusLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			statusLayout.SetValue(View.MarginProperty, new Thickness(5, 0));

			Label reminderIconLabel = new Label();
			reminderIconLabel.SetValue(Label.FontFamilyProperty, "icons");
			// GetNamedSize returns the platform's Medium size for a Label. The actual point size
			// can therefore differ between platforms.
			reminderIconLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, reminderIconLabel));
			// The reminder icon is shown or hidden by the item's IsReminderVisible flag. When
			// hidden it takes no space, and the following icons shift left.
			reminderIconLabel.SetBinding(VisualElement.IsVisibleProperty, "IsReminderVisible");
			reminderIconLabel.SetValue(View.MarginProperty, new Thickness(5, 0));
			reminderIconLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			// The glyph is a character from the "icons" font family. It renders correctly only if
			// that font is registered under that name.
			reminderIconLabel.SetValue(Label.TextProperty, "\ue835");
			statusLayout.Children.Add(reminderIconLabel);

			Label recurrenceIconLabel = new Label();
			recurrenceIconLabel.SetValue(Label.FontFamilyProperty, "icons");
			recurrenceIconLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, recurrenceIconLabel));
			// Bound to IsRecurrenceIconVisible in the same way as the reminder icon; its glyph
			// also comes from the "icons" font.
			recurrenceIconLabel.SetBinding(VisualElement.IsVisibleProperty, "IsRecurrenceIconVisible");
			recurrenceIconLabel.SetValue(View.MarginProperty, new Thickness(5, 0));
			recurrenceIconLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			recurrenceIconLabel.SetValue(Label.TextProperty, "\ue812");
			statusLayout.Children.Add(recurrenceIconLabel);

			StackLayout subtasksStackLayout = new StackLayout();
			subtasksStackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			subtasksStackLayout.SetValue(View.MarginProperty, new Thickness(5, 0));
			Label subtasksCountLabel = new Label();
			subtasksCountLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, subtasksCountLabel));
			// A horizontal margin of -5 pulls the count label 5 units toward its neighbours,
			// tucking the Micro-size number against the icon beside it.
			subtasksCountLabel.SetValue(View.MarginProperty, new Thickness(-5, 0));
			subtasksCountLabel.SetBinding(Label.TextProperty, "SubtasksCount");
			subtasksStackLayout.Children.Add(subtasksCountLabel);
			Label subtasksIconLabel = new Label();
			subtasksIconLabel.SetValue(Label.FontFamilyProperty, "icons");
			subtasksIconLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, subtasksIconLabel));
			// The subtask and comment groups use the same pattern: a bound count label followed by
			// a fixed glyph from the "icons" font in the secondary text color.
			subtasksIconLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
			subtasksIconLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			subtasksIconLabel.SetValue(Label.TextProperty, "\ue80c");
			subtasksStackLayout.Children.Add(subtasksIconLabel);
			statusLayout.Children.Add(subtasksStackLayout);

			StackLayout commentsStackLayout = new StackLayout();
			commentsStackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			Label commentsCountLabel = new Label();
			commentsCountLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, commentsCountLabel));
			commentsCountLabel.SetValue(View.MarginProperty, new Thickness(-5, 0));
			// CommentsCount is shown as text. Its displayed form depends on the value's string
			// conversion.
			commentsCountLabel.SetBinding(Label.TextProperty, "CommentsCount");
			commentsStackLayout.Children.Add(commentsCountLabel);
			Label commentsIconLabel = new Label();
			commentsIconLabel.SetValue(Label.FontFamilyProperty, "icons");
			commentsIconLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Medium, commentsIconLabel));
			commentsIconLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
			commentsIconLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			commentsIconLabel.SetValue(Label.TextProperty, "\ue815");
			commentsStackLayout.Children.Add(commentsIconLabel);
			statusLayout.Children.Add(commentsStackLayout);
			// The status group is nested inside the days row, so it occupies grid column 0
			// together with the days text.
			daysStackLayout.Children.Add(statusLayout);
			currentItemInformationGrid.Children.Add(daysStackLayout);

			StackLayout portfolioStackLayout = new StackLayout();
			// Spanning both columns gives the last row the full card width, independent of the
			// days row above it.
			portfolioStackLayout.SetValue(Grid.ColumnSpanProperty, 2);
			portfolioStackLayout.SetValue(Grid.RowProperty, 2);
			portfolioStackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			portfolioStackLayout.SetValue(View.MarginProperty, new Thickness(5, 0));
			// Start alignment keeps the portfolio, ">" and project labels packed at the left. The
			// done panel then expands into the remaining space.
			StackLayout nameStackLayout = new StackLayout();
			nameStackLayout.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
			nameStackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			Label portfolioNameLabel = new Label();
			portfolioNameLabel.SetBinding(Label.TextProperty, "PortfolioName");
			portfolioNameLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, portfolioNameLabel));
			portfolioNameLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			nameStackLayout.Children.Add(portfolioNameLabel);
			Label separatorLabel = new Label();
			// The ">" separator is fixed text at Small size, slightly larger than the two Micro
			// labels around it.
			separatorLabel.SetValue(Label.TextProperty, ">");
			separatorLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, separatorLabel));
			separatorLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			nameStackLayout.Children.Add(separatorLabel);
			Label projectNameLabel = new Label();
			projectNameLabel.SetBinding(Label.TextProperty, "ProjectName");
			projectNameLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, projectNameLabel));
			projectNameLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
			nameStackLayout.Children.Add(projectNameLabel);
			portfolioStackLayout.Children.Add(nameStackLayout);

			PancakeView doneButtonPancakeView = new PancakeView();
			doneButtonPancakeView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(20, 0));
			// Negative margins of -10 horizontally and -5 vertically let the panel overhang its
			// slot. Combined with End alignment, this pushes it toward the bottom-right corner of
			// the card.
			doneButtonPancakeView.SetValue(View.MarginProperty, new Thickness(-10, -5));
			doneButtonPancakeView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
			doneButtonPancakeView.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
			// The panel's background comes from the item's FinishCheckBoxColor, so the item
			// controls the color of the finish area.
			doneButtonPancakeView.SetBinding(VisualElement.BackgroundColorProperty, "FinishCheckBoxColor");
			// The converter reads "5,0,0,0" as top-left, top-right, bottom-left, bottom-right.
			// Only the top-left corner is rounded, by 5.
			doneButtonPancakeView.SetValue(PancakeView.CornerRadiusProperty, (CornerRadius)new CornerRadiusTypeConverter().ConvertFromInvariantString("5,0,0,0"));
			TapGestureRecognizer finishTaskTapGesture = new TapGestureRecognizer();
			// Tapping the panel runs FinishTaskAsyncCommand from the same named page element,
			// again with the card's BindingContext as the parameter.
			finishTaskTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.FinishTaskAsyncCommand", source: this.FindByName<object>("TasksForToday")));
			finishTaskTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			doneButtonPancakeView.GestureRecognizers.Add(finishTaskTapGesture);

			StackLayout finishTaskStackLayout = new StackLayout();
			ImageButton finishTaskButton = new ImageButton();
			finishTaskButton.SetDynamicResource(ImageButton.BorderColorProperty, "PrimaryTextColor");
			// The image button binds the same command and parameter as the panel's tap gesture.
			finishTaskButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.FinishTaskAsyncCommand", source: this.FindByName<object>("TasksForToday")));
			finishTaskButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
			finishTaskButton.SetValue(VisualElement.HeightRequestProperty, 20d);
			finishTaskButton.SetValue(VisualElement.WidthRequestProperty, 20d);
			// A 20x20 button with corner radius 10 renders as a circle.
			finishTaskButton.SetValue(ImageButton.CornerRadiusProperty, 10);
			finishTaskButton.SetValue(View.MarginProperty, new Thickness(3));
			// The button appears only when the item's IsPersonalCheckVisible is true. The avatar
			// below has its own visibility flag, so either, both or neither can show.
			finishTaskButton.SetBinding(VisualElement.IsVisibleProperty, "IsPersonalCheckVisible");
			object finishTaskStyle = null;
			// The style is looked up first in the page's resources and then in the application's.
			// If neither has the key, or there is no current application, finishTaskStyle stays
			// null and the button gets no explicit style.
			if (!Resources.TryGetValue("FinishTaskImageButtonStyle", out finishTaskStyle))
				Xamarin.Forms.Application.Current?.Resources.TryGetValue("FinishTaskImageButtonStyle", out finishTaskStyle);
			finishTaskButton.Style = (Style)finishTaskStyle;
			// The button image is a glyph from the "icons" font. Its color tracks the
			// "PrimaryTextColor" resource, the same key used for the button border.
			FontImageSource fontImageSource = new FontImageSource();
			fontImageSource.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryTextColor");
			fontImageSource.SetValue(FontImageSource.FontFamilyProperty, "icons");
			fontImageSource.SetValue(FontImageSource.GlyphProperty, "\ue823");
			finishTaskButton.SetValue(ImageButton.SourceProperty, fontImageSource);
			finishTaskStackLayout.Children.Add(finishTaskButton);

			SfAvatarView avatarView = new SfAvatarView();
			avatarView.SetValue(SfAvatarView.ContentTypeProperty, ContentType.Initials);
			avatarView.SetValue(SfAvatarView.AvatarShapeProperty, AvatarShape.Circle);
			avatarView.SetValue(View.MarginProperty, new Thickness(0, 2));
			avatarView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
			// In Initials mode with DoubleCharacter, the avatar derives two initials from the
			// bound UserFullName rather than showing an image.
			avatarView.SetValue(SfAvatarView.InitialsTypeProperty, InitialsType.DoubleCharacter);
			avatarView.SetBinding(VisualElement.IsVisibleProperty, "IsCollaboratorInitialsVisible");
			avatarView.SetValue(SfAvatarView.AvatarSizeProperty, AvatarSize.ExtraSmall);
			avatarView.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
			avatarView.SetBinding(SfAvatarView.AvatarNameProperty, "UserFullName");
			avatarView.AvatarColorMode = AvatarColorMode.LightBackground;
			// SfBorder.BorderColorProperty is set directly on the avatar. A transparent value
			// leaves no visible ring around the circle.
			avatarView.SetValue(SfBorder.BorderColorProperty, Color.Transparent);
			finishTaskStackLayout.Children.Add(avatarView);

			// The done panel holds a single stack, so the finish button and avatar are arranged
			// vertically inside the rounded panel.
			doneButtonPancakeView.SetValue(ContentView.ContentProperty, finishTaskStackLayout);
			portfolioStackLayout.Children.Add(doneButtonPancakeView);
			currentItemInformationGrid.Children.Add(portfolioStackLayout);
			currentItemInformationStackLayout.Children.Add(currentItemInformationGrid);
			currentItemGrid.Children.Add(currentItemInformationStackLayout);
			// The tree is attached bottom-up. Every child is already in place when the grid
			// becomes the frame's content, and the frame is the only object the caller receives.
			currentItemsFrame.SetValue(ContentView.ContentProperty, currentItemGrid);
			return currentItemsFrame;
		}
	}
}
