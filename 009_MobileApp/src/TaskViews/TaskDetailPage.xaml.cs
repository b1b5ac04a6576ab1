/*
 * Builds the task detail screen in code around the view loaded from XAML. The constructor loads
 * the XAML, moves its content into a vertical stack, surrounds it with bound task fields and
 * comment and history lists, then wraps everything in a scroll view. All bindings resolve against
 * whatever BindingContext the page receives.
 */
using Prism.Navigation;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskDetailPage : ContentPage
    {
        public TaskDetailPage ()
        {
            // Must run first so that Content holds the XAML view before it is moved.
            InitializeComponent ();
            // The XAML holds the subtask list; the task, its comments (TaskDetailPage.CreateTaskCommentTemplate) and its history
            // (TaskDetailPage.CreateHistoryItemTemplate) are laid out around it.
            var layout = new StackLayout { Padding = new Thickness(10) };
            // One label per path, stacked in this order.
            foreach (var path in new[] { "Title", "ProjectName", "Description", "StartDateText", "DeadlineText", "FinishDateText" })
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, path);
                layout.Children.Add(label);
            }
            var subtasks = Content;
            // A view can have only one parent, so it is detached from the page before joining the
            // stack.
            Content = null;
            layout.Children.Add(subtasks);
            var comments = new StackLayout();
            // BindableLayout adds one child per item in TaskComments, built from the template.
            comments.SetBinding(BindableLayout.ItemsSourceProperty, "TaskComments");
            BindableLayout.SetItemTemplate(comments, CreateTaskCommentTemplate());
            layout.Children.Add(comments);
            var commentEntry = new Entry { Placeholder = "Escribe un comentario" };
            commentEntry.SetBinding(Entry.TextProperty, "TaskComment");
            layout.Children.Add(commentEntry);
            var addCommentButton = new Button { Text = "Comentar" };
            // The command's CanExecute also enables or disables the button.
            addCommentButton.SetBinding(Button.CommandProperty, "AddTaskCommentAsyncCommand");
            layout.Children.Add(addCommentButton);
            var histories = new StackLayout();
            histories.SetBinding(BindableLayout.ItemsSourceProperty, "TaskHistories");
            BindableLayout.SetItemTemplate(histories, CreateHistoryItemTemplate());
            layout.Children.Add(histories);
            // A plain StackLayout does not scroll, so long lists would be cut off without the
            // ScrollView.
            Content = new ScrollView { Content = layout };
        }
    }
}
