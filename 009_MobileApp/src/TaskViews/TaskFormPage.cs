/*
 * Builds the data template that draws one subtask row on the task form page. Each row has a header
 * with an expand arrow, the title and a finish checkbox, above a collapsible body with title and
 * description editors, start date, deadline, finish date, and save and delete actions. Short
 * binding paths read the row's SubtaskDTO, which drives expansion, date clearing, texts, colors
 * and visibility. Commands marked BindingContext.* come from the enclosing TaskFormPage's
 * BindingContext and receive the row's SubtaskDTO as their parameter, so that context must expose
 * those command names.
 */
using Application.MobileApp.DTOs;
using FFImageLoading.Svg.Forms;
using Prism.Navigation;
using Prism.Unity;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.SfPicker.XForms;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    public partial class TaskFormPage : ContentPage
    {
        /// <summary>
        /// The factory lambda runs once for each item, so every row gets its own controls, gesture
        /// recognizers and converters, and no state is shared between rows.
        /// </summary>
        private static DataTemplate CreateSubtaskTemplate()
        {
            return new DataTemplate(() =>
            {
                // Header: tapping the row or the arrow expands the subtask
                var header = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                // The header and the arrow each get a recognizer bound to the same ExpandCommand
                // on the DTO, so both the row and the arrow image can be tapped.
                var headerTap = new TapGestureRecognizer();
                headerTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SubtaskDTO.ExpandCommand));
                header.GestureRecognizers.Add(headerTap);

                var arrow = new SvgCachedImage { WidthRequest = 16, HeightRequest = 16 };
                var arrowTap = new TapGestureRecognizer();
                arrowTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SubtaskDTO.ExpandCommand));
                arrow.GestureRecognizers.Add(arrowTap);
                // Children are placed by column: the arrow goes in column 0 (Auto), the title in
                // column 1 (Star, which takes the leftover width), and the finish box in column 2
                // (Auto), which keeps the box pinned to the right edge.
                arrow.SetBinding(SvgCachedImage.SourceProperty, nameof(SubtaskDTO.ArrowIcon));
                header.Children.Add(arrow, 0, 0);

                var headerTitle = new Label { VerticalOptions = LayoutOptions.Center };
                headerTitle.SetBinding(Label.TextProperty, nameof(SubtaskDTO.Title));
                header.Children.Add(headerTitle, 1, 0);

                // The frame border and the inner BoxView both bind to FinishCheckBoxColor. With a
                // 20x20 frame and padding 2, the fill is a 16x16 square in the border's color,
                // drawn inside a 2-unit gap.
                var finishBox = new Frame { Padding = 2, HasShadow = false, WidthRequest = 20, HeightRequest = 20 };
                finishBox.SetBinding(Frame.BorderColorProperty, nameof(SubtaskDTO.FinishCheckBoxColor));
                var finishTap = new TapGestureRecognizer();
                // FindAncestor walks up the visual tree to the nearest TaskFormPage and reads the
                // command from that page's BindingContext, not from the SubtaskDTO that is this
                // row's context. The binding resolves only once the row sits under a TaskFormPage.
                finishTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.UpdateSubtaskFinishDateAsyncCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(TaskFormPage))));
                // The path "." passes the row's own BindingContext, the SubtaskDTO, so the
                // page-level command knows which subtask was tapped.
                finishTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                finishBox.GestureRecognizers.Add(finishTap);
                var finishFill = new BoxView();
                finishFill.SetBinding(BoxView.ColorProperty, nameof(SubtaskDTO.FinishCheckBoxColor));
                finishBox.Content = finishFill;
                header.Children.Add(finishBox, 2, 0);

                // Expandable content
                var content = new StackLayout();
                // Only this body is hidden or shown through IsContentVisible, while the header
                // always stays visible, so a collapsed row shows just arrow, title and checkbox.
                content.SetBinding(VisualElement.IsVisibleProperty, nameof(SubtaskDTO.IsContentVisible));

                var titleEntry = new Entry();
                // Entry.Text binds two-way by default, so typing writes Title on the DTO. The
                // header label reads the same property.
                titleEntry.SetBinding(Entry.TextProperty, nameof(SubtaskDTO.Title));
                content.Children.Add(titleEntry);

                // TextChanges lets the editor grow in height as the description gains lines,
                // instead of scrolling inside a fixed box.
                var descriptionEditor = new Editor { AutoSize = EditorAutoSizeOption.TextChanges };
                descriptionEditor.SetBinding(Editor.TextProperty, nameof(SubtaskDTO.Description));
                content.Children.Add(descriptionEditor);

                // Start date
                var startDate = new StackLayout { Orientation = StackOrientation.Horizontal };
                var startDateIcon = new SvgCachedImage { WidthRequest = 16, HeightRequest = 16 };
                // The icon uses an inverted IsStartDateSelected, while the clear image uses it
                // directly, so exactly one of them is visible. With no date chosen (false), the
                // icon shows; once a date is chosen (true), the clear image shows.
                startDateIcon.SetBinding(VisualElement.IsVisibleProperty, nameof(SubtaskDTO.IsStartDateSelected), converter: new InvertedBoolConverter());
                startDate.Children.Add(startDateIcon);
                var startDateTap = new TapGestureRecognizer();
                // The whole horizontal row is the tap target that opens the start date picker
                // through the page's command, with this subtask as the parameter.
                startDateTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenSubtaskStartDateOptionPickerAsyncCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(TaskFormPage))));
                startDateTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                startDate.GestureRecognizers.Add(startDateTap);
                var startDateLabel = new Label { VerticalOptions = LayoutOptions.Center };
                startDateLabel.SetBinding(Label.TextProperty, nameof(SubtaskDTO.StartDateText));
                startDateLabel.SetBinding(Label.TextColorProperty, nameof(SubtaskDTO.StartDateTextColor));
                startDate.Children.Add(startDateLabel);
                var cleanStartDate = new SvgCachedImage { WidthRequest = 16, HeightRequest = 16 };
                var cleanStartDateTap = new TapGestureRecognizer();
                // Clearing is bound to the DTO's own CleanStartDateCommand rather than to a page
                // command, so it takes no parameter.
                cleanStartDateTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SubtaskDTO.CleanStartDateCommand));
                cleanStartDate.GestureRecognizers.Add(cleanStartDateTap);
                cleanStartDate.SetBinding(VisualElement.IsVisibleProperty, nameof(SubtaskDTO.IsStartDateSelected));
                startDate.Children.Add(cleanStartDate);
                content.Children.Add(startDate);

                // Deadline
                var deadline = new StackLayout { Orientation = StackOrientation.Horizontal };
                var deadlineIcon = new SvgCachedImage { WidthRequest = 16, HeightRequest = 16 };
                // The deadline row repeats the start date pattern: an inverted IsDeadlineSelected
                // shows the icon, the plain flag shows the clear image, and tapping the row opens
                // the page's deadline picker.
                deadlineIcon.SetBinding(VisualElement.IsVisibleProperty, nameof(SubtaskDTO.IsDeadlineSelected), converter: new InvertedBoolConverter());
                deadline.Children.Add(deadlineIcon);
                var deadlineTap = new TapGestureRecognizer();
                deadlineTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenSubtaskDeadlineOptionPickerAsyncCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(TaskFormPage))));
                deadlineTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                deadline.GestureRecognizers.Add(deadlineTap);
                var deadlineLabel = new Label { VerticalOptions = LayoutOptions.Center };
                deadlineLabel.SetBinding(Label.TextProperty, nameof(SubtaskDTO.DeadlineText));
                deadlineLabel.SetBinding(Label.TextColorProperty, nameof(SubtaskDTO.DeadlineTextColor));
                deadline.Children.Add(deadlineLabel);
                var cleanDeadline = new SvgCachedImage { WidthRequest = 16, HeightRequest = 16 };
                var cleanDeadlineTap = new TapGestureRecognizer();
                cleanDeadlineTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(SubtaskDTO.CleanDeadlineCommand));
                cleanDeadline.GestureRecognizers.Add(cleanDeadlineTap);
                cleanDeadline.SetBinding(VisualElement.IsVisibleProperty, nameof(SubtaskDTO.IsDeadlineSelected));
                deadline.Children.Add(cleanDeadline);
                content.Children.Add(deadline);

                // Finish date
                var finishDateLabel = new Label();
                // The finish date text appears only while IsFinished is true, and takes no layout
                // space otherwise.
                finishDateLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(SubtaskDTO.IsFinished));
                finishDateLabel.SetBinding(Label.TextProperty, nameof(SubtaskDTO.FinishDateText));
                content.Children.Add(finishDateLabel);

                // Actions
                var buttons = new StackLayout { Orientation = StackOrientation.Horizontal };

                // The save action is a Frame with a tap recognizer. Its label and
                // ActivityIndicator share the single cell of a Grid, so they overlap in the same
                // spot and the DTO's two visibility flags decide which one shows.
                var principalButton = new Frame { HasShadow = false, Padding = 8 };
                var principalTap = new TapGestureRecognizer();
                principalTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.UpdateSubtaskAsyncCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(TaskFormPage))));
                principalTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                principalButton.GestureRecognizers.Add(principalTap);
                var principalLayout = new Grid();
                var principalText = new Label { Text = "Guardar", HorizontalTextAlignment = TextAlignment.Center };
                principalText.SetBinding(VisualElement.IsVisibleProperty, nameof(SubtaskDTO.IsPrincipalButtonTextVisible));
                principalLayout.Children.Add(principalText);
                var principalIndicator = new ActivityIndicator();
                principalIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(SubtaskDTO.IsPrincipalActivityIndicatorVisible));
                // IsRunning binds to the same flag as IsVisible, so the spinner animates only
                // while it is shown.
                principalIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(SubtaskDTO.IsPrincipalActivityIndicatorVisible));
                principalLayout.Children.Add(principalIndicator);
                principalButton.Content = principalLayout;
                buttons.Children.Add(principalButton);

                // The delete action mirrors the save layout, sending this subtask to the page's
                // DeleteSubtaskAsyncCommand and swapping its label for its own spinner through the
                // Secondary flags.
                var secondaryButton = new Frame { HasShadow = false, Padding = 8 };
                var secondaryTap = new TapGestureRecognizer();
                secondaryTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteSubtaskAsyncCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(TaskFormPage))));
                secondaryTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                secondaryButton.GestureRecognizers.Add(secondaryTap);
                var secondaryLayout = new Grid();
                var secondaryText = new Label { Text = "Eliminar", HorizontalTextAlignment = TextAlignment.Center };
                secondaryText.SetBinding(VisualElement.IsVisibleProperty, nameof(SubtaskDTO.IsSecondaryButtonTextVisible));
                secondaryLayout.Children.Add(secondaryText);
                var secondaryIndicator = new ActivityIndicator();
                secondaryIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(SubtaskDTO.IsSecondaryActivityIndicatorVisible));
                secondaryIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(SubtaskDTO.IsSecondaryActivityIndicatorVisible));
                secondaryLayout.Children.Add(secondaryIndicator);
                secondaryButton.Content = secondaryLayout;
                buttons.Children.Add(secondaryButton);

                content.Children.Add(buttons);

                // The root stacks the header above the body, so collapsing the body leaves the
                // header in place at the top of the row.
                return new StackLayout
                {
                    Children = { header, content }
                };
            });
        }
    }
}
