using MobileApp.TaskViewModels;
using Xamarin.Forms;
using Xamarin.Essentials;
using Prism.Commands;

namespace MobileApp.TaskViews
{
    public partial class TaskFormPage : ContentPage
    {
#if false // repeats the TaskFormPage() of TaskFormPage.xaml.cs (InitializeComponent, then BuildForm), which the build keeps
        public TaskFormPage()
        {
            BuildForm();
        }
#endif

        private void BuildForm()
        {
            var form = new StackLayout { Padding = new Thickness(16), Spacing = 12 };
            form.SetBinding(VisualElement.TabIndexProperty, nameof(TaskFormViewModel.TabCount));

            form.Children.Add(CreateSelectionRow(
                nameof(TaskFormViewModel.OpenFolderPickerAsyncCommand),
                nameof(TaskFormViewModel.SelectedSubfolderText),
                nameof(TaskFormViewModel.SelectedSubFolderColor),
                nameof(TaskFormViewModel.CleanSubfolderCommand),
                nameof(TaskFormViewModel.IsSubfolderSelected)));

            // This path is a plain string, not nameof, so renaming SelectedResponsable or FullName
            // is not caught at compile time. While SelectedResponsable is null the label is empty.
            form.Children.Add(CreateSelectionRow(
                nameof(TaskFormViewModel.OpenResponsablePickerAsyncCommand),
                "SelectedResponsable.FullName"));

            var titleEntry = new Entry();
            titleEntry.SetBinding(Entry.TextProperty, nameof(TaskFormViewModel.Title));
            form.Children.Add(titleEntry);

            var descriptionEditor = new Editor { AutoSize = EditorAutoSizeOption.TextChanges };
            descriptionEditor.SetBinding(Editor.TextProperty, nameof(TaskFormViewModel.Description));
            form.Children.Add(descriptionEditor);

            form.Children.Add(CreateSelectionRow(
                nameof(TaskFormViewModel.OpenStartDateOptionPickerAsyncCommand),
                nameof(TaskFormViewModel.StartDateText),
                nameof(TaskFormViewModel.StartDateTextColor),
                nameof(TaskFormViewModel.CleanStartDateCommand),
                nameof(TaskFormViewModel.IsStartDateSelected)));

            form.Children.Add(CreateSelectionRow(
                nameof(TaskFormViewModel.OpenDeadlineOptionPickerAsyncCommand),
                nameof(TaskFormViewModel.DeadlineText),
                nameof(TaskFormViewModel.DeadlineTextColor),
                nameof(TaskFormViewModel.CleanDeadlineCommand),
                nameof(TaskFormViewModel.IsDeadlineSelected)));

            // The sixth argument is borderColorPath, so the frame border follows the same color as
            // the text.
            form.Children.Add(CreateSelectionRow(
                nameof(TaskFormViewModel.OpenRecurrencePickerAsynCommand),
                nameof(TaskFormViewModel.SelectedRecurrenceLabel),
                nameof(TaskFormViewModel.RecurrenceTextColor),
                nameof(TaskFormViewModel.CleanRecurrenceTypeCommand),
                nameof(TaskFormViewModel.IsRecurrenceSelected),
                nameof(TaskFormViewModel.RecurrenceTextColor),
                nameof(TaskFormViewModel.IsRecurrenceVisible)));

            // Named arguments skip cleanCommandPath and isSelectedPath, so this row has a colored
            // border but no clear button.
            form.Children.Add(CreateSelectionRow(
                nameof(TaskFormViewModel.OpenRecurrenceTimePickerAsynCommand),
                nameof(TaskFormViewModel.SelectedRecurrenceTimeLabel),
                nameof(TaskFormViewModel.RepeatUntilColor),
                borderColorPath: nameof(TaskFormViewModel.RepeatUntilColor),
                isVisiblePath: nameof(TaskFormViewModel.IsRecurrenceTimeVisible)));

            // The actions of the form, then the subtask list of the XAML (edit view only).
            form.Children.Add(CreateActionButton("Guardar", nameof(TaskFormViewModel.SaveTaskAsyncCommand)));
            var finishButton = CreateActionButton(null, nameof(TaskFormViewModel.FinishTaskAsyncCommand), nameof(TaskFormViewModel.IsEditView));
            finishButton.SetBinding(Button.TextProperty, nameof(TaskFormViewModel.FinishTextAction));
            form.Children.Add(finishButton);
            form.Children.Add(CreateActionButton("Eliminar", nameof(TaskFormViewModel.DeleteTaskAsyncCommand), nameof(TaskFormViewModel.IsEditView)));
            var subtaskTitleEntry = new Entry { Placeholder = "Nueva subtarea" };
            subtaskTitleEntry.SetBinding(Entry.TextProperty, nameof(TaskFormViewModel.SubtaskTitle));
            subtaskTitleEntry.SetBinding(VisualElement.IsVisibleProperty, nameof(TaskFormViewModel.IsEditView));
            form.Children.Add(subtaskTitleEntry);
            form.Children.Add(CreateActionButton("Agregar subtarea", nameof(TaskFormViewModel.AddSubtaskAsyncCommand), nameof(TaskFormViewModel.IsEditView)));
            if (Content is View subtasks)
            {
                Content = null;
                form.Children.Add(subtasks);
            }

            // The ScrollView keeps every row reachable as the description editor grows with its
            // text.
            Content = new ScrollView { Content = form };
        }

        private static Button CreateActionButton(string text, string commandPath, string isVisiblePath = null)
        {
            var button = new Button { Text = text };
            button.SetBinding(Button.CommandProperty, commandPath);
            if (isVisiblePath != null)
                button.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);
            return button;
        }

        /// <summary>
        /// Builds one tappable picker row. Every path is a binding path resolved against the page's
        /// BindingContext, so a wrong name shows nothing rather than failing. Optional parts are
        /// bound only when their path is given.
        /// </summary>
        private static View CreateSelectionRow(string openCommandPath, string textPath,
            string textColorPath = null, string cleanCommandPath = null, string isSelectedPath = null,
            string borderColorPath = null, string isVisiblePath = null)
        {
            var frame = new Frame { Padding = new Thickness(12, 8), HasShadow = false };
            // Without an isVisiblePath the row is always shown. Only the two recurrence rows pass
            // one, so they appear only when the view model says they apply.
            if (isVisiblePath != null)
                frame.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);
            if (borderColorPath != null)
                frame.SetBinding(Frame.BorderColorProperty, borderColorPath);

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, openCommandPath);
            frame.GestureRecognizers.Add(tap);

            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            label.SetBinding(Label.TextProperty, textPath);
            if (textColorPath != null)
                label.SetBinding(Label.TextColorProperty, textColorPath);

            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(label);

            // With no cleanCommandPath the row cannot be cleared from here. This is the case for
            // the responsible and repeat-until rows.
            if (cleanCommandPath != null)
            {
                var clean = new Button { Text = "×", BackgroundColor = Color.Transparent, WidthRequest = 40 };
                clean.SetBinding(Button.CommandProperty, cleanCommandPath);
                // Without isSelectedPath the clear button stays visible even when nothing is
                // picked.
                if (isSelectedPath != null)
                    clean.SetBinding(VisualElement.IsVisibleProperty, isSelectedPath);
                row.Children.Add(clean);
            }

            frame.Content = row;
            return frame;
        }
    }
}
