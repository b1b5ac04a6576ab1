/*
 * Builds in code the visual tree of one task card: a frame holding a grid with a thin colored bar
 * on the left and a three-row body for the title, the schedule with indicator icons, and a
 * portfolio and project breadcrumb beside a finish area. Each displayed value is bound relative to
 * the card's own BindingContext, so the card shows whatever item it is given. The select and
 * finish commands are read from the BindingContext of TasksForToday, and each receives the card's
 * item as its parameter. Colors come from dynamic resources, and CreateIconLabel gives the glyph
 * labels their shared styling.
 */
using Application.MobileApp.DTOs;
using Lottie.Forms;
using MobileApp.TaskViewModels;
using Prism.Navigation;
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.Border;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MobileApp.TaskViews
{
    public partial class TasksForTodayPage : ContentPage
    {
        /// <summary>
        /// Each call returns a new, detached view, so each card gets its own controls. The bindings
        /// set here resolve only once the card receives a BindingContext, whether set directly or
        /// inherited.
        /// </summary>
        private View CreateTaskCard()
        {
            var card = new Frame
            {
                CornerRadius = 5f,
                Padding = new Thickness(0)
            };
            // A dynamic resource rather than a fixed color, so replacing the CardBackgroundColor
            // resource recolors cards that already exist.
            card.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackgroundColor");

            var cardGrid = new Grid
            {
                IsVisible = true,
                ColumnSpacing = 0
            };
            var selectTap = new TapGestureRecognizer();
            // With TasksForToday as the source, the path is read from that element's
            // BindingContext; without the explicit source it would be resolved against the task
            // item.
            selectTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedTaskAsyncCommand", source: TasksForToday));
            // The path "." passes the card's whole BindingContext, the task item, as the command
            // parameter.
            selectTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            cardGrid.GestureRecognizers.Add(selectTap);
            // The Auto column fits the 3-unit color bar, and the star column gives the body all
            // the remaining width.
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var colorBar = new BoxView { WidthRequest = 3 };
            // Each card's bar takes its color from the item's Color property.
            colorBar.SetBinding(BoxView.ColorProperty, "Color");
            Grid.SetColumn(colorBar, 0);
            cardGrid.Children.Add(colorBar);

            var body = new StackLayout { Padding = new Thickness(5) };
            // Uses the same resource key as the frame, so the body matches the card behind it to
            // the right of the bar.
            body.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackgroundColor");
            Grid.SetColumn(body, 1);

            var contentGrid = new Grid();
            // The two star rows split the leftover height equally between the title and details,
            // and the Auto third row sizes to the footer's content.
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
            // TailTruncation with MaxLines 1 keeps a long title on one line, cut at the end.
            var titleLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            titleRow.Children.Add(titleLabel);
            contentGrid.Children.Add(titleRow);

            // Schedule and indicators row
            var detailsRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetColumn(detailsRow, 0);
            Grid.SetRow(detailsRow, 1);

            var daysLabel = new Label
            {
                FontSize = 14,
                LineBreakMode = LineBreakMode.TailTruncation,
                Margin = new Thickness(5, 0),
                MaxLines = 1
            };
            daysLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            daysLabel.SetBinding(Label.TextProperty, "DaysDescription");
            detailsRow.Children.Add(daysLabel);

            // EndAndExpand pushes the indicator group to the right end of the details row and
            // leaves the days label on the left.
            var indicators = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(5, 0)
            };

            var reminderIcon = CreateIconLabel("\uE835");
            // Each indicator has its own visibility flag on the item, and a StackLayout gives a
            // hidden child no space.
            reminderIcon.SetBinding(VisualElement.IsVisibleProperty, "IsReminderVisible");
            reminderIcon.Margin = new Thickness(5, 0);
            indicators.Children.Add(reminderIcon);

            var recurrenceIcon = CreateIconLabel("\uE812");
            recurrenceIcon.SetBinding(VisualElement.IsVisibleProperty, "IsRecurrenceIconVisible");
            recurrenceIcon.Margin = new Thickness(5, 0);
            indicators.Children.Add(recurrenceIcon);

            var subtasks = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(5, 0)
            };
            // The -5 horizontal margin offsets the 5-unit margins around it and pulls the count
            // tight against its icon.
            var subtasksCount = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                Margin = new Thickness(-5, 0)
            };
            // Bound as raw text, so the count shows exactly as the item's SubtasksCount formats.
            subtasksCount.SetBinding(Label.TextProperty, "SubtasksCount");
            subtasks.Children.Add(subtasksCount);
            var subtasksIcon = CreateIconLabel("\uE80C");
            subtasksIcon.HorizontalOptions = LayoutOptions.EndAndExpand;
            subtasks.Children.Add(subtasksIcon);
            indicators.Children.Add(subtasks);

            var comments = new StackLayout { Orientation = StackOrientation.Horizontal };
            var commentsCount = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                Margin = new Thickness(-5, 0)
            };
            commentsCount.SetBinding(Label.TextProperty, "CommentsCount");
            comments.Children.Add(commentsCount);
            var commentsIcon = CreateIconLabel("\uE815");
            commentsIcon.HorizontalOptions = LayoutOptions.EndAndExpand;
            comments.Children.Add(commentsIcon);
            indicators.Children.Add(comments);

            detailsRow.Children.Add(indicators);
            contentGrid.Children.Add(detailsRow);

            // Portfolio, project and finish row
            var footerRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(5, 0)
            };
            // Spans both content columns, so the footer can use the full width of the body.
            Grid.SetColumnSpan(footerRow, 2);
            Grid.SetRow(footerRow, 2);

            var breadcrumb = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal
            };
            var portfolioLabel = new Label { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) };
            portfolioLabel.SetBinding(Label.TextProperty, "PortfolioName");
            portfolioLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            breadcrumb.Children.Add(portfolioLabel);

            // The separator has no visibility binding, so it shows even when either name is empty.
            var separatorLabel = new Label
            {
                Text = ">",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            separatorLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            breadcrumb.Children.Add(separatorLabel);

            var projectLabel = new Label { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) };
            projectLabel.SetBinding(Label.TextProperty, "ProjectName");
            projectLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            breadcrumb.Children.Add(projectLabel);
            footerRow.Children.Add(breadcrumb);

            // The margins cancel the surrounding padding. Horizontally, -10 offsets the footer
            // row's 5 plus the body's 5. Vertically, -5 offsets the body's bottom padding of 5.
            // The area can therefore reach the card's edge, where only its top-left corner is
            // rounded.
            var finishArea = new PancakeView
            {
                Padding = new Thickness(20, 0),
                Margin = new Thickness(-10, -5),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.End,
                CornerRadius = new CornerRadius(5, 0, 0, 0)
            };
            // The area's background comes from the item, so each task can show a different finish
            // color.
            finishArea.SetBinding(VisualElement.BackgroundColorProperty, "FinishCheckBoxColor");
            var finishTap = new TapGestureRecognizer();
            // Bound to the same command and parameter as the button below, so a tap on the padded
            // area around the button also finishes the task.
            finishTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.FinishTaskAsyncCommand", source: TasksForToday));
            finishTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            finishArea.GestureRecognizers.Add(finishTap);

            var finishContent = new StackLayout();

            var finishButton = new ImageButton
            {
                HeightRequest = 20,
                WidthRequest = 20,
                CornerRadius = 10,
                Margin = new Thickness(3)
            };
            finishButton.SetDynamicResource(ImageButton.BorderColorProperty, "PrimaryTextColor");
            finishButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.FinishTaskAsyncCommand", source: TasksForToday));
            finishButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
            // Together with the avatar's flag, this lets the finish area show the button, the
            // initials or both, depending on the item.
            finishButton.SetBinding(VisualElement.IsVisibleProperty, "IsPersonalCheckVisible");
            // Values set directly on the button take precedence over the style's setters for the
            // same properties.
            finishButton.SetDynamicResource(VisualElement.StyleProperty, "FinishTaskImageButtonStyle");
            // The glyph is drawn with the "icons" font and follows the PrimaryTextColor resource,
            // like the button border.
            var finishGlyph = new FontImageSource
            {
                FontFamily = "icons",
                Glyph = "\uE823"
            };
            finishGlyph.SetDynamicResource(FontImageSource.ColorProperty, "PrimaryTextColor");
            finishButton.Source = finishGlyph;
            finishContent.Children.Add(finishButton);

            // Shows two-character initials taken from the item's UserFullName, in a small circle.
            var collaboratorAvatar = new SfAvatarView
            {
                ContentType = ContentType.Initials,
                AvatarShape = AvatarShape.Circle,
                Margin = new Thickness(0, 2),
                HorizontalOptions = LayoutOptions.Start,
                InitialsType = InitialsType.DoubleCharacter,
                AvatarSize = AvatarSize.ExtraSmall,
                VerticalOptions = LayoutOptions.Center,
                AvatarColorMode = AvatarColorMode.LightBackground
            };
            collaboratorAvatar.SetBinding(VisualElement.IsVisibleProperty, "IsCollaboratorInitialsVisible");
            collaboratorAvatar.SetBinding(SfAvatarView.AvatarNameProperty, "UserFullName");
            // The border color is set through SfBorder's bindable property rather than a property
            // setter, and is made transparent so no outline shows.
            collaboratorAvatar.SetValue(SfBorder.BorderColorProperty, Color.Transparent);
            finishContent.Children.Add(collaboratorAvatar);

            finishArea.Content = finishContent;
            footerRow.Children.Add(finishArea);
            contentGrid.Children.Add(footerRow);

            body.Children.Add(contentGrid);
            cardGrid.Children.Add(body);
            card.Content = cardGrid;
            return card;
        }

        /// <summary>
        /// Static helper shared by the indicator icons. Callers add their own visibility binding,
        /// margin or alignment after it returns.
        /// </summary>
        private static Label CreateIconLabel(string glyph)
        {
            // The text is the given glyph, rendered with the "icons" font family at the platform's
            // Medium named size.
            var label = new Label
            {
                FontFamily = "icons",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = glyph
            };
            // The color follows the SecondaryTextColor resource, so the icons match the days label
            // and the breadcrumb text.
            label.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            return label;
        }
    }
}
