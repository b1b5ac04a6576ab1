/*
 * Handles events for the task list page. Taps open the tapped task through the view model. A
 * checkbox tick does not stay checked; it switches the task between done and doing. Label binding
 * changes fill in readable start and due date text. On appearing, the page syncs the current
 * portfolio with the selected filter.
 */
namespace MobileApp.TaskViews;

using System.ComponentModel;
using System.Threading;
using Application.MobileApp.DTOs;
using Application.Platform.DTOs.FilterSortGroup;
using Application.Platform.DTOs.Project;
using MobileApp.Services.Portfolio;
using Syncfusion.SfTabView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TasksListPage : ContentPage
{
    /// <summary>
    /// Clearing the list's selection keeps the tapped row from staying highlighted after the view
    /// model navigates to the task.
    /// </summary>
    public void OnItemTapped(object sender, ItemTappedEventArgs e)
    {
        ((ListView)sender).SelectedItem = null;
        var item = e.Item as TaskDTO;
        ((TasksListPageViewModel)BindingContext).NavigateToTask.Execute(item);
    }

    public void OnFinishCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        ((CheckBox)sender).IsChecked = e.Value;

        //we enforce it to false so the user is not able to toggle it manual
        if (!((CheckBox)sender).IsChecked)
            return;
        ((CheckBox)sender).IsChecked = false;

        if (((CheckBox)sender).BindingContext is TaskDTO task)
        {
            // An empty FinishOn means the task is not finished, so a tick marks it done; otherwise
            // a tick sends it back to doing.
            if (task.FinishOn.IsNullOrEmpty())
                task.ToDone.Execute(task);
            else
                task.BackToDoing.Execute(task);
        }
    }

    public void OnStartDateChanged(object sender, PropertyChangedEventArgs e)
    {
        var item = e.PropertyName;

        // Only reacts when the label receives a new BindingContext, which is when a task is bound
        // to it.
        if (item == "BindingContext")
        {
            var task = ((LabelItem)sender).BindingContext as TaskDTO;
            if (task == null)
                return;

            // The date uses the short date format, and the time uses the current culture's short
            // time pattern, joined by a space.
            if (!task.StartDate.IsNullOrEmpty())
                task.StartDateDescription = $"{task.StartDate.ToShortDateString()} {task.StartTime.Value.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern)}";
        }
    }

    public void OnDueDateChanged(object sender, PropertyChangedEventArgs e)
    {
        var item = e.PropertyName;

        if (item == "BindingContext")
        {
            var task = ((LabelItem)sender).BindingContext as TaskDTO;

            if (task == null)
                return;

            // Mirrors the start date handling, using the due date and due time.
            if (!task.DueDate.IsNullOrEmpty())
                task.DueDateDescription = $"{task.DueDate.ToShortDateString()} {task.DueTime.Value.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern)}";
        }
    }

    protected override void OnAppearing()
    {
        // Returns early until settings are loaded and the view model holds at least one task.
        if (!MauiSettings.IsLoaded || ((TasksListPageViewModel)BindingContext).Tasks.Count <= 0) return;

        PortfolioService.ChangeCurrentPortfolio(((TasksListPageViewModel)BindingContext).SelectedFilter.Portfolio.Id);
    }
}
