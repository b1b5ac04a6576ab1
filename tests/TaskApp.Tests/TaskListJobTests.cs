/*
 * Drives Home, the tasks-for-today page, the task list and its filters, task detail and comments,
 * push handling and the help popup. It also tests the token rules the app relies on. HomeWithTasks
 * gives a fresh user one task per colour, with dates in days from today, so counts and orders can
 * be asserted exactly. DeadlineFilterOnTheFirstColour chains Home's colour filter, the list's
 * filter and the filters popup, and returns the list they leave. Tests that break the API by
 * pointing TASKS_API_URI elsewhere restore it in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Application.MobileApp.Configurations;
using Application.Platform.Enums;
using Application.Shared.Helpers;
using Application.Shared.TaskCommentRequests;
using Application.Shared.TaskRequests;
using Application.Shared.TaskResponses;
using MobileApp.SharedPopupsViewModels;
using MobileApp.TaskViewModels;
using MobileApp.UserViewModels;
using Xunit;
using static TaskApp.Tests.TaskAppFixture;
using TokenHelpers = Application.Platform.Helpers.TokenHelpers;

namespace TaskApp.Tests
{
    /// <summary>Jobs TASK-7 … TASK-12, TASK-27, TASK-28 from Home, and the list, filter, sort and token rules they rest on.</summary>
    public class TaskListJobTests
    {
        // A fresh user with one task of each kind (dates in days from today), on Home.
        static HomeViewModel HomeWithTasks()
        {
            Run(async () =>
            {
                await SignInNewUserAsync();
                // Only "Regar" sits in a subfolder, "Jardín" in folder "Casa". The other tasks
                // have no project.
                var project = await CreateProjectAsync("Jardín", await CreatePortfolioAsync("Casa"));
                await CreateTaskAsync("Regar", 0, 1, project); // started today: Orange
                await CreateTaskAsync("Entregar", -2, 0);      // ends today: Green
                await CreateTaskAsync("Pagar", -3, -1);        // overdue: Red
                await CreateTaskAsync("Leer");                 // no dates: Blue
                await CreateTaskAsync("Viajar", 2, 5);         // not started: Gray
                // Home is opened last, so that it loads all five tasks.
                await Navigation.NavigateAsync("/MasterPage/NavigationPage/HomePage");
            });
            return ViewModel<HomeViewModel>();
        }

        // Home's first colour, then the list's, then the deadline filter with this time window.
        static TasksListViewModel DeadlineFilterOnTheFirstColour(TimeFilterType timeFilter)
        {
            var home = HomeWithTasks();
            // Home's first colour opens the task list filtered to it.
            Run(() => home.ApplyTaskColorFilterCommand.Execute(home.TaskColorFilters[0]));
            var list = ViewModel<TasksListViewModel>();
            // Tapping the list's active colour again clears the filter, as TASK_9 shows.
            Run(() => list.ApplyTaskColorFilterCommand.Execute(list.TaskColorFilters[0]));
            Run(() => list.OpenTaskFiltersPopupAsyncCommand.Execute());
            Run(() =>
            {
                var filters = ViewModel<TaskFiltersViewModel>();
                filters.IsDeadlineChecked = true;
                // The time window is picked by its key from the popup's _timeFilters.
                filters.SelectedTimeFilter = filters._timeFilters.First(f => f.Key == timeFilter);
                filters.ApplyFiltersAsyncCommand.Execute();
            });
            return list;
        }

        static string[] Titles(IEnumerable<Application.MobileApp.DTOs.TaskDTO> tasks) => tasks.Select(t => t.Title).ToArray();

        [Fact]
        public void TASK_7_Home()
        {
            // Counts in the existing order: "Pagar" is overdue, "Viajar" is not started, "Leer"
            // has no dates, and no task falls in the third colour.
            var home = HomeWithTasks();
            // Vencidas, Por vencer, A tiempo, Iniciadas, Por iniciar, Sin agendar: one count per colour.
            Assert.Equal(new[] { 1, 1, 0, 1, 1, 1 }, home.TaskColorFilters.Select(f => f.Count));
            // Home lists only the two tasks of today, "Regar" and "Entregar".
            Assert.Equal(new[] { "Entregar", "Regar" }, Titles(home.TasksToDisplay));
            // The folder and subfolder made in HomeWithTasks also show on Home.
            Assert.Contains(home.PortfoliosToDisplay, p => p.Name == "Casa");
            Assert.Contains(home.ProjectsToDisplay, p => p.Name == "Jardín");
        }

        [Fact]
        public void TASK_8_TasksForToday()
        {
            var home = HomeWithTasks();
            Run(() => home.OpenTasksForTodayPageAsyncCommand.Execute());
            var today = ViewModel<TasksForTodayViewModel>();
            Assert.Equal(new[] { "Regar" }, Titles(today.StartedTasksToDisplay));
            Assert.Equal(new[] { "Entregar" }, Titles(today.FinishedTasksToDisplay));
            // Search ignores case: "ENTRE" matches "Entregar" and leaves the started list empty.
            Run(() => today.SearchText = "ENTRE");
            Assert.Empty(today.StartedTasksToDisplay);
            Assert.Single(today.FinishedTasksToDisplay);
        }

        [Fact]
        public void TASK_9_TasksList()
        {
            var home = HomeWithTasks();
            // The first colour keeps only the overdue "Pagar".
            Run(() => home.ApplyTaskColorFilterCommand.Execute(home.TaskColorFilters[0]));
            var list = ViewModel<TasksListViewModel>();
            Assert.Equal(new[] { "Pagar" }, Titles(list.TasksToDisplay));
            Run(() => list.ApplyTaskColorFilterCommand.Execute(list.TaskColorFilters[0]));
            // Without a filter: by colour (Red, Orange, Green, Blue, Gray).
            Assert.Equal(new[] { "Pagar", "Regar", "Entregar", "Leer", "Viajar" }, Titles(list.TasksToDisplay));
            // "AR" ignores case, so it keeps "Pagar", "Regar", "Entregar" and "Viajar" in colour
            // order and drops only "Leer".
            Run(() => list.SearchText = "AR");
            Assert.Equal(new[] { "Pagar", "Regar", "Entregar", "Viajar" }, Titles(list.TasksToDisplay));
        }

        [Fact]
        public void TasksList_ColourFilterFromTheTeamHome()
        {
            // Lucia, the assigning user, is left signed in with the shared subfolder "Mudanza" in
            // her team view.
            TaskForMateo();
            var mudanza = Home(team: true).ProjectsToDisplay.Single(p => p.Name == "Mudanza").Id;
            // An overdue task is added to the shared subfolder.
            Run(async () => await CreateTaskAsync("Pagar", -3, -1, mudanza));
            // Home is reloaded so that its colour counts include the new task.
            var home = Home(team: true);
            Run(() => home.ApplyTaskColorFilterCommand.Execute(home.TaskColorFilters[0]));
            // The first colour opened from the team Home lists the team's overdue task.
            Assert.Equal(new[] { "Pagar" }, Titles(ViewModel<TasksListViewModel>().TasksToDisplay));
        }

        [Fact]
        public void TaskFilters_TimeFilterAppliesAndIsRestored()
        {
            // Deadline filter with the NextWeek window on the unfiltered list.
            var list = DeadlineFilterOnTheFirstColour(TimeFilterType.NextWeek);
            // The window starts now: "Entregar" (due today at noon) is in it only in the morning.
            var expected = DateTime.Now < DateTime.Today.AddHours(12) ? new[] { "Regar", "Entregar", "Viajar" } : new[] { "Regar", "Viajar" };
            Assert.Equal(expected, Titles(list.TasksToDisplay));
            Run(() => list.OpenTaskFiltersPopupAsyncCommand.Execute());
            // Reopening the popup shows the window applied before.
            Assert.Equal(TimeFilterType.NextWeek, ViewModel<TaskFiltersViewModel>().SelectedTimeFilter.Key);
        }

        [Fact]
        public void TaskFilters_CustomRangeTakesTheWholeLastDay()
        {
            // "Personalizado" starts with the range yesterday … tomorrow.
            var list = DeadlineFilterOnTheFirstColour(TimeFilterType.Other);
            // "Regar" is due tomorrow at noon.
            Assert.Equal(new[] { "Pagar", "Regar", "Entregar" }, Titles(list.TasksToDisplay));
        }

        [Fact]
        public void TASK_10_FinishTask()
        {
            var home = HomeWithTasks();
            // Finishing "Regar" removes it from Home's today list.
            Run(() => home.FinishTaskAsyncCommand.Execute(home.TasksToDisplay.First(t => t.Title == "Regar")));
            Assert.Equal(new[] { "Entregar" }, Titles(home.TasksToDisplay));
            // The second colour count falls from 1 to 0, so "Regar" was counted there.
            Assert.Equal(0, home.TaskColorFilters[1].Count);
            Run(async () =>
            {
                // Status false asks for the finished tasks of Regar's subfolder, read from Home's
                // full Tasks list.
                var (_, data) = await UnitOfWork.TaskRepository.GetPersonalTasksByProjectIdAndStatusAsync(
                    new GetPersonalTasksByProjectIdAndStatusRequest(home.Tasks.First(t => t.Title == "Regar").ProjectId, false), UserConfigurations.Token);
                // The stored task now has a finish date.
                Assert.Contains(DeserializationHelpers.DeserializeData<List<GetTaskResponse>>(data), t => t.Title == "Regar" && t.FinishDate != null);
            });
        }

        // Lucia's detail page of the task she gave Mateo, with a subtask and a comment, opened as her team list opens it.
        static TaskDetailViewModel DetailOfTaskForMateo()
        {
            TaskForMateo();
            var home = Home(team: true);
            // Opens the subfolder from Lucia's team Home, so the list shows only the task given to
            // Mateo.
            Run(() => home.SelectedSubFolderAsyncCommand.Execute(home.ProjectsToDisplay.Single(p => p.Name == "Mudanza")));
            var list = ViewModel<TasksListViewModel>();
            var task = list.TasksToDisplay.Single();
            // The subtask and comment are made through repositories before the detail page opens,
            // so the page loads them.
            Run(async () =>
            {
                await UnitOfWork.SubtaskRepository.CreateAsync(new Application.Shared.SubtaskRequests.CreateSubtaskRequest(null, null, false, null, task.Id, "Buscar cinta"), UserConfigurations.Token);
                await UnitOfWork.TaskCommentRepository.CreateAsync(new CreateTaskCommentRequest("¿Cuántas cajas?", task.Id), UserConfigurations.Token);
            });
            // The list opens a detail page for this task, not the edit form.
            Run(() => list.SelectedTaskAsyncCommand.Execute(task));
            return ViewModel<TaskDetailViewModel>();
        }

        [Fact]
        public void TASK_11_TaskDetail()
        {
            var detail = DetailOfTaskForMateo();
            Assert.Equal("Embalar libros", detail.Title);
            Assert.Equal("Buscar cinta", detail.Subtasks.Single().Title);
            Assert.Equal("¿Cuántas cajas?", detail.TaskComments.Single().Comment);
            // The detail page loads three history entries for this task.
            Assert.Equal(3, detail.TaskHistories.Count);
        }

        [Fact]
        public void TASK_12_AddAndDeleteComment()
        {
            var detail = DetailOfTaskForMateo();
            Run(() =>
            {
                detail.TaskComment = "Están en el garaje";
                detail.AddTaskCommentAsyncCommand.Execute();
            });
            // Adding a comment shows this confirmation.
            Assert.Equal("Comentario creado correctamente", TaskAppFixture.Dialogs.Last);
            Run(() => detail.DeleteTaskCommentAsyncCommand.Execute(detail.TaskComments.First(c => c.Comment == "¿Cuántas cajas?")));
            // Deleting removes the older comment from the page's list at once.
            Assert.Equal(new[] { "Están en el garaje" }, detail.TaskComments.Select(c => c.Comment));
            Run(async () =>
            {
                // The server keeps only the new comment.
                var (_, data) = await UnitOfWork.TaskCommentRepository.GetByTaskIdAsync(new GetTaskCommentsByTaskIdRequest(detail.SelectedTask.Id), UserConfigurations.Token);
                Assert.Equal("Están en el garaje", (string)Newtonsoft.Json.Linq.JArray.FromObject(data).Single()["comment"]);
            });
        }

        [Fact]
        public void TASK_27_PushFromTheDevice()
        {
            var home = HomeWithTasks();
            // The count before the push is kept, so the check does not depend on earlier
            // notifications.
            var inbox = home.InboxCount;
            // A push with action "Basic" from the device increases Home's inbox count.
            Run(() => FormsDevice.Device.Push(new Dictionary<string, string> { { "action", "Basic" } }));
            Assert.Equal(inbox + 1, home.InboxCount);
            // The text shown on the badge follows the number.
            Assert.Equal((inbox + 1).ToString(), home.InboxCountText);
        }

        // The people/team list (PeopleTeamList) is registered, but no tap or command of the app opens it.
        [Fact]
        public void TASK_28_HelpPopup()
        {
            var home = HomeWithTasks();
            // Parameter "0" opens the personal traffic-light help, and "2" opens the folders help.
            Run(() => home.OpenHelpInfoPopupAsyncCommand.Execute("0"));
            Assert.Equal("Semáforo  Personal", ViewModel<HomeHelpInfoViewModel>().HelpTitleToDisplay);
            Run(() => home.OpenHelpInfoPopupAsyncCommand.Execute("2"));
            Assert.Equal("Carpetas", ViewModel<HomeHelpInfoViewModel>().HelpTitleToDisplay);
        }

        [Fact]
        public void TasksForToday_LoadFailureLeavesEmptyLists()
        {
            HomeWithTasks();
            try
            {
                // The API is pointed at a local address where the load fails, so the page opens
                // with the error dialog.
                Environment.SetEnvironmentVariable("TASKS_API_URI", "http://127.0.0.1:9");
                Run(() => ViewModel<HomeViewModel>().OpenTasksForTodayPageAsyncCommand.Execute());
            }
            finally
            {
                Environment.SetEnvironmentVariable("TASKS_API_URI", ApiUri);
            }
            // After the failed load the started list is empty.
            Assert.Empty(ViewModel<TasksForTodayViewModel>().StartedTasksToDisplay);
            Assert.Equal("Por el momento no es posible recuperar las tareas", TaskAppFixture.Dialogs.Last);
        }

        [Fact]
        public void TasksForToday_SortCyclesByTitle()
        {
            Run(async () =>
            {
                await SignInNewUserAsync();
                foreach (var title in new[] { "Barrer", "Cocinar", "Amasar" })
                    await CreateTaskAsync(title, 0, 2);
                await Navigation.NavigateAsync("/MasterPage/NavigationPage/HomePage");
            });
            Run(() => ViewModel<HomeViewModel>().OpenTasksForTodayPageAsyncCommand.Execute());
            var today = ViewModel<TasksForTodayViewModel>();
            // The page first shows the titles in ascending order.
            Assert.Equal(new[] { "Amasar", "Barrer", "Cocinar" }, Titles(today.StartedTasksToDisplay));
            // The first sort keeps ascending order.
            Run(() => today.SortTasksCommand.Execute(today.SortType));
            Assert.Equal(new[] { "Amasar", "Barrer", "Cocinar" }, Titles(today.StartedTasksToDisplay));
            // The second sort reverses it.
            Run(() => today.SortTasksCommand.Execute(today.SortType));
            Assert.Equal(new[] { "Cocinar", "Barrer", "Amasar" }, Titles(today.StartedTasksToDisplay));
        }

        // An unsigned JWT with the given claims (the app reads tokens without checking their signature).
        static string Jwt(string claims) =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"alg\":\"none\"}")).TrimEnd('=') + "." +
            Convert.ToBase64String(Encoding.UTF8.GetBytes(claims)).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ".";

        [Theory]
        [InlineData(3600, false)]
        [InlineData(30, true)]
        [InlineData(-10, true)]
        [InlineData(null, false)]
        public void TokenHelpers_IsExpiredWithAMinuteToSpare(int? secondsLeft, bool expired)
        {
            // exp is now plus secondsLeft in Unix seconds, and a null row gives a token with no
            // exp claim. 3600 is not expired, 30 falls within the minute to spare and counts as
            // expired, -10 is expired, and no exp counts as not expired.
            var claims = secondsLeft.HasValue ? $"{{\"exp\":{DateTimeOffset.UtcNow.ToUnixTimeSeconds() + secondsLeft}}}" : "{\"sub\":\"x\"}";
            Assert.Equal(expired, TokenHelpers.IsExpired(Jwt(claims)));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void GetToken_RefreshesAnExpiredToken(bool validRefreshToken)
        {
            Run(async () =>
            {
                await SignInNewUserAsync();
                // A token that expired five seconds ago, which GetToken must replace.
                var expired = Jwt($"{{\"exp\":{DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5}}}");
                UserConfigurations.Token = expired;
                // An unknown refresh token makes the refresh fail, and GetToken then returns null.
                if (!validRefreshToken) UserConfigurations.RefreshToken = "unknown";
                // GetToken is called on a LoginViewModel built directly with the fixture's
                // navigation.
                var token = await new LoginViewModel(Navigation).GetToken();
                if (!validRefreshToken)
                {
                    Assert.Null(token);
                    return;
                }
                Assert.False(TokenHelpers.IsExpired(token));
                // The new token is stored in UserConfigurations and returned.
                Assert.Equal(token, UserConfigurations.Token);
                // The server accepts the refreshed token on a real call.
                Assert.Equal(Domain.Enums.APIResponseCodeType.Success, (await UnitOfWork.NotificationHistoryRepository.GetPersonalNotificationHistoriesAsync(token)).Item1);
            });
        }
    }
}
