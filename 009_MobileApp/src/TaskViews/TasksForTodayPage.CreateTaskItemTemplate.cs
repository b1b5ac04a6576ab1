/*
 * Sets up the today's-tasks page and builds the row template for its task list. The constructor
 * configures the search bar and a themed background. CreateTaskItemTemplate returns a DataTemplate
 * whose rows bind each control to a property of the task item. Tapping a row sends that item to
 * SelectedTaskAsyncCommand, which is read from the enclosing page's view model.
 */
using MobileApp.Extensions;
using MobileApp.Behaviors;
using Syncfusion.SfBusyIndicator.XForms;
using MobileApp.ViewModels.Task.List;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using MobileApp.ToolbarItems.Task.TasksForToday;
using MobileApp.ToolbarItems.Task;
using MobileApp.Helpers;
using MobileApp.Services;
using MobileApp.Services.Abstract;
using Application.MobileApp.Enums;
using Application.Platform.Interfaces;
using MobileApp.Events;
using ShimSkiaSharp;
using Xamarin.Essentials;
using ChartType = Application.MobileApp.Enums.ChartType;
using MobileApp.Renderers;
using Prism.Events;
using SkiaSharp;
using Syncfusion.XForms.Border;
using Application.MobileApp.DTOs;
using Domain.Shared;
using Microsoft.AppCenter.Crashes;
using MobileApp.Commands;
using Syncfusion.SfNavigationDrawer.XForms;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TasksForTodayPage : ContentPage
    {
        public TasksForTodayPage()
        {
            InitializeComponent();
            
            DataSearchBar.OverrideMenuItemPosition = 0;
            DataSearchBar.PlaceHolder = "Search all tasks".Localize();
            // The search bar hands a view model to this action. Here it is cast to
            // TasksForTodayListViewModel and the tasks navigation view is hidden.
            DataSearchBar.FilterViewModelAction = viewModel =>
            {
                var view = viewModel as TasksForTodayListViewModel;
                view.IsTasksNavigationViewVisible = false;
            };
            
            // A dynamic resource, unlike a one-time lookup, updates the background whenever the
            // SecondaryBackground resource changes, such as on a theme switch.
            Content.SetDynamicResource(Grid.BackgroundColorProperty, ColorTokens.SecondaryBackground);
        }

        private static DataTemplate CreateTaskItemTemplate()
        {
            // The factory lambda runs for each row the list creates. Each row therefore gets its
            // own set of controls rather than sharing instances.
            return new DataTemplate(() =>
            {
                // A 4-unit-wide strip at the row's left edge, coloured from the task's Color.
                var colorBar = new BoxView { WidthRequest = 4 };
                colorBar.SetBinding(BoxView.ColorProperty, nameof(TaskDTO.Color));

                var finishCheckBox = new CheckBox();
                finishCheckBox.SetBinding(CheckBox.ColorProperty, nameof(TaskDTO.FinishCheckBoxColor));
                // Binding the checkbox's context to "." gives it the whole task item rather than a
                // single property.
                finishCheckBox.SetBinding(BindableObject.BindingContextProperty, ".");

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, nameof(TaskDTO.Title));

                var daysLabel = new Label();
                daysLabel.SetBinding(Label.TextProperty, nameof(TaskDTO.DaysDescription));

                var reminderIcon = new Image();
                reminderIcon.SetBinding(VisualElement.IsVisibleProperty, nameof(TaskDTO.IsReminderVisible));

                var recurrenceIcon = new Image();
                recurrenceIcon.SetBinding(VisualElement.IsVisibleProperty, nameof(TaskDTO.IsRecurrenceIconVisible));

                var subtasksLabel = new Label();
                subtasksLabel.SetBinding(Label.TextProperty, nameof(TaskDTO.SubtasksCount));

                var commentsLabel = new Label();
                commentsLabel.SetBinding(Label.TextProperty, nameof(TaskDTO.CommentsCount));

                var portfolioLabel = new Label();
                portfolioLabel.SetBinding(Label.TextProperty, nameof(TaskDTO.PortfolioName));

                var projectLabel = new Label();
                projectLabel.SetBinding(Label.TextProperty, nameof(TaskDTO.ProjectName));

                var personalCheckIcon = new Image();
                personalCheckIcon.SetBinding(VisualElement.IsVisibleProperty, nameof(TaskDTO.IsPersonalCheckVisible));

                var collaboratorLabel = new Label();
                collaboratorLabel.SetBinding(Label.TextProperty, nameof(TaskDTO.UserFullName));
                // One label carries two bindings: its text shows the user's full name, and its
                // visibility follows a separate flag.
                collaboratorLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(TaskDTO.IsCollaboratorInitialsVisible));

                var detailsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { daysLabel, reminderIcon, recurrenceIcon, subtasksLabel, commentsLabel }
                };

                // FillAndExpand makes the text column take the leftover width. This pushes the
                // personal-check icon and collaborator label to the right edge.
                var contentLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { titleLabel, detailsLayout, portfolioLabel, projectLabel }
                };

                var itemTap = new TapGestureRecognizer();
                // The row's binding context is the task item, so the command is found another way.
                // FindAncestor walks up the visual tree to the TasksForTodayPage, and the command
                // is read from that page's BindingContext.
                itemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedTaskAsyncCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(TasksForTodayPage))));
                // The "." path passes the tapped task item as the command parameter.
                itemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { colorBar, finishCheckBox, contentLayout, personalCheckIcon, collaboratorLabel }
                };
                // The gesture is attached to the whole row, so a tap on any of its child labels or
                // icons also reaches the command.
                rowLayout.GestureRecognizers.Add(itemTap);
                // This sets the row's own context to the item, which the checkbox and tap parameter
                // bindings above also point at.
                rowLayout.SetBinding(BindableObject.BindingContextProperty, ".");

                return rowLayout;
            });
        }
    }
}
