/*
 * Drives the task form's view model to create, edit and delete tasks and subtasks, and compares
 * what the form publishes and the lists show with what the server stores. NewTaskForm opens an
 * empty form for a fresh user. Save fills and saves it, optionally choosing a recurrence, while
 * collecting the TaskAdditionEvent payloads. ListedTasks reads the full task list, and EditForm
 * reopens a task from today's page. Every helper that changes page starts from Home or from the
 * page the previous step left, so they can be chained within one test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MobileApp.Configurations;
using Application.MobileApp.DTOs;
using Application.MobileApp.Events;
using Application.Shared.Helpers;
using Application.Shared.SubtaskRequests;
using Application.Shared.SubtaskResponses;
using MobileApp.SharedPopupsViewModels;
using MobileApp.TaskViewModels;
using Xunit;
using static TaskApp.Tests.TaskAppFixture;

namespace TaskApp.Tests
{
    /// <summary>Jobs TASK-13 … TASK-16 on the task form, and the recurrence and validation rules it rests on.</summary>
    public class TaskFormJobTests
    {
        /// <summary>
        /// The recurrence id that the form's picker and the server share. The theory data pairs it
        /// with the label "Semanalmente".
        /// </summary>
        const string Weekly = "{ea1bec04-8830-4ef6-9890-5d57c3783703}";

        // A fresh user's task form, opened from Home's '+' button as a new task.
        static TaskFormViewModel NewTaskForm()
        {
            Run(async () =>
            {
                await SignInNewUserAsync();
                await Navigation.NavigateAsync("/MasterPage/NavigationPage/HomePage");
            });
            // Home's '+' opens the add picker, whose task option opens an empty form.
            Run(() => ViewModel<HomeViewModel>().OpenAddPickerAsyncCommand.Execute());
            Run(() => ViewModel<AddPickerViewModel>().OpenTaskFormAsyncCommand.Execute());
            return ViewModel<TaskFormViewModel>();
        }

        // Saves the form with the title and, when given, a recurrence chosen in its picker repeating until some
        // days from today; gives the tasks the form published to the lists.
        static List<TaskDTO> Save(TaskFormViewModel form, string title, string recurrenceId = null, int untilDays = 0)
        {
            // The recurrence picker is opened only for a recurring save. Otherwise the form keeps
            // its default recurrence.
            if (recurrenceId != null)
            {
                Run(() => form.OpenRecurrencePickerAsynCommand.Execute());
                Run(() =>
                {
                    var picker = ViewModel<SingleOptionPickerViewModel>();
                    // The option is chosen by id, not by its label.
                    picker.SelectedSingleOption = picker.SingleOptions.Single(o => o.Id == recurrenceId);
                    picker.SelectSingleOptionAsyncCommand.Execute();
                });
            }
            var published = new List<TaskDTO>();
            // The subscription is made before saving so that every task the save publishes is
            // collected. For a series these match the listed occurrences one for one, as the
            // recurrence test asserts.
            var subscription = Events.GetEvent<TaskAdditionEvent>().Subscribe(published.Add);
            Run(() =>
            {
                // The recurrence runs until today plus untilDays. A weekly series until day 14
                // gives occurrences on days 0, 7 and 14, that is three tasks.
                if (recurrenceId != null) form.SelectedRecurrenceTime = DateTime.Today.AddDays(untilDays);
                form.Title = title;
                form.SaveTaskAsyncCommand.Execute();
            });
            // Unsubscribing keeps later saves in the same test out of this list.
            Events.GetEvent<TaskAdditionEvent>().Unsubscribe(subscription);
            return published;
        }

        // The signed-in user's pending tasks as the app lists them (Home, then the list of all tasks), by start date.
        static List<TaskDTO> ListedTasks()
        {
            Run(() => Home().OpenTasksPageAsyncCommand.Execute(null));
            // Sorted by start date so that a series can be compared in order with the published
            // tasks.
            return ViewModel<TasksListViewModel>().TasksList.OrderBy(t => t.StartDate).ToList();
        }

        // The form opened on the first of the user's tasks with the title, as the lists open a task.
        static TaskFormViewModel EditForm(string title)
        {
            // Starts from Home each time, because the caller may have left the form or another
            // page open.
            Run(async () => await Navigation.NavigateAsync("/MasterPage/NavigationPage/HomePage"));
            Run(() => ViewModel<HomeViewModel>().OpenTasksForTodayPageAsyncCommand.Execute());
            var today = ViewModel<TasksForTodayViewModel>();
            // Takes the first task with the title from the started or finished list. For a series
            // this is the first occurrence shown.
            Run(() => today.SelectedTaskAsyncCommand.Execute(today.StartedTasksToDisplay.Concat(today.FinishedTasksToDisplay).First(t => t.Title == title)));
            return ViewModel<TaskFormViewModel>();
        }

        /// <summary>
        /// Reads whichever today page is current without navigating. Tests call it after an edit or
        /// a delete has returned to that page.
        /// </summary>
        static IEnumerable<string> TodayTitles()
        {
            var today = ViewModel<TasksForTodayViewModel>();
            return today.StartedTasksToDisplay.Concat(today.FinishedTasksToDisplay).Select(t => t.Title);
        }

        // A task for another user, in a subfolder shared with him, made on the form: it is in his list.
        [Fact]
        public void TASK_13_CreateTask()
        {
            // The task was made on the form, so the last dialog is the creation message.
            SignInAs(TaskForMateo());
            Assert.Equal("Tarea creada correctamente", TaskAppFixture.Dialogs.Last);
            var task = ListedTasks().Single();
            // Both dates are today, and the task sits in the shared "Mudanza" subfolder.
            Assert.Equal(("Embalar libros", "Cajas del salón", "Mudanza", DateTime.Today, DateTime.Today),
                (task.Title, task.Description, task.ProjectName, task.StartDate, task.Deadline));
        }

        // The five recurrence ids mean the same in the form's picker, in the series the form publishes and in the
        // series the server makes, as the lists show it (TaskDTO's table).
        [Theory]
        [InlineData("{cee63583-86dd-4996-92b1-d2e13f79252a}", "Ninguna", 7, 1)]
        [InlineData("{e3d0eb40-0f05-406d-9812-bf44491d2f36}", "Diariamente", 2, 3)]
        [InlineData(Weekly, "Semanalmente", 14, 3)]
        [InlineData("{1fb72e0b-a8b6-421a-8b37-5d4e1489f64a}", "Mensualmente", 62, 3)]
        [InlineData("{03d921d0-dd2b-4f83-839b-af1125865c6f}", "Anualmente", 731, 3)]
        public void Recurrence_FormAndServerAgree(string recurrenceId, string label, int untilDays, int count)
        {
            // Each row's untilDays ends the series on its last occurrence. Daily until day 2 gives
            // days 0, 1 and 2, that is three tasks. "Ninguna" gives one task even with seven days.
            var form = NewTaskForm();
            var published = Save(form, "Regar", recurrenceId, untilDays);
            var series = ListedTasks();
            Assert.Equal(count, series.Count);
            // The form publishes the same dates the server stored, in the same order.
            Assert.Equal(series.Select(t => t.StartDate), published.Select(t => t.StartDate));
            Assert.Equal(series.Select(t => t.Deadline), published.Select(t => t.Deadline));
            // Every listed occurrence carries the row's label, as does the first published task.
            Assert.All(series, t => Assert.Equal(label, t.Recurrence.Name));
            Assert.Equal(label, published[0].Recurrence.Name);
        }

        [Theory]
        [InlineData(null, 0, 0, "El título de la tarea es requerido")]
        [InlineData("Pintar", 2, 1, "La fecha límite no puede ser mayor a la de inicio")]
        [InlineData("Pintar", 2, 9, "La fecha de inicio no puede ser mayor a la de recurrencia")]
        public void CreateTask_InvalidFormIsNotSent(string title, int startInDays, int deadlineInDays, string warning)
        {
            var form = NewTaskForm();
            Run(() =>
            {
                form.SelectedStartDate = DateTime.Today.AddDays(startInDays);
                form.SelectedDeadline = DateTime.Today.AddDays(deadlineInDays);
            });
            // In the second row both the deadline and the recurrence end are wrong. The expected
            // warning is the deadline one, so that check wins. In the third row only the
            // recurrence end, tomorrow, comes before the start on day 2.
            Save(form, title, Weekly, 1);
            Assert.Equal(warning, TaskAppFixture.Dialogs.Last);
            // The invalid form stored nothing.
            Assert.Empty(ListedTasks());
        }

        [Theory]
        [InlineData(false, new[] { "Regar todo", "Regar", "Regar" })]
        [InlineData(true, new[] { "Regar todo", "Regar todo", "Regar todo" })]
        public void TASK_14_EditTask(bool wholeSeries, string[] titles)
        {
            // A weekly series of three tasks on days 0, 7 and 14.
            Save(NewTaskForm(), "Regar", Weekly, 14);
            var form = EditForm("Regar");
            // The reopened form shows the series' recurrence label.
            Assert.Equal("Semanalmente", form.SelectedRecurrenceLabel);
            Run(() =>
            {
                form.Title = "Regar todo";
                form.SaveTaskAsyncCommand.Execute();
            });
            // Saving a recurring task asks whether to update one occurrence or the whole series.
            var options = ViewModel<TaskUpdateOptionsViewModel>();
            Run(() => (wholeSeries ? options.UpdateAllTaskAsyncCommand : options.UpdateSingleTaskAsyncCommand).Execute());
            // Back on the list it was opened from, which shows the edit.
            Assert.Contains("Regar todo", TodayTitles());
            // Listed by start date: all three titles change only when the whole series was
            // updated.
            Assert.Equal(titles, ListedTasks().Select(t => t.Title));
        }

        [Theory]
        [InlineData(null, 0)]
        [InlineData(Weekly, 14)]
        public void TASK_15_DeleteTask(string recurrenceId, int untilDays)
        {
            // With no recurrence id this is a single task. The weekly row makes a series of three.
            Save(NewTaskForm(), "Regar", recurrenceId, untilDays);
            var form = EditForm("Regar");
            Run(() => form.DeleteTaskAsyncCommand.Execute());
            // Deleting a recurring task asks which occurrences to remove, and here the whole
            // series is chosen.
            if (recurrenceId != null)
                Run(() => ViewModel<TaskDeleteOptionsViewModel>().DeleteAllTaskAsyncCommand.Execute());
            Assert.Empty(TodayTitles());
            // Neither today's page nor the full list keeps any occurrence.
            Assert.Empty(ListedTasks());
        }

        [Fact]
        public void TASK_16_Subtasks()
        {
            // Saved with no recurrence, so exactly one task exists to reopen.
            Save(NewTaskForm(), "Mudanza");
            var form = EditForm("Mudanza");
            Run(() =>
            {
                form.SubtaskTitle = "Cajas";
                form.AddSubtaskAsyncCommand.Execute();
            });
            // Single: one subtask was added.
            var subtask = form.Subtasks.Single();
            // The title is changed on the item, and UpdateSubtask then sends it.
            Run(() => subtask.Title = "Cajas grandes");
            Run(() => form.UpdateSubtaskAsyncCommand.Execute(subtask));
            // This command gives the subtask a finish date, checked on the server below.
            Run(() => form.UpdateSubtaskFinishDateAsyncCommand.Execute(subtask));
            // Fetches the stored subtasks of the open task on each call, so it can be used before
            // and after the delete.
            List<GetSubtaskResponse> Stored()
            {
                List<GetSubtaskResponse> subtasks = null;
                Run(async () => subtasks = DeserializationHelpers.DeserializeData<List<GetSubtaskResponse>>((await UnitOfWork.SubtaskRepository
                    .GetByTaskIdAsync(new GetSubtasksByTaskIdRequest(form.SelectedTask.Id), UserConfigurations.Token)).Item2));
                return subtasks;
            }
            var stored = Stored().Single();
            Assert.Equal("Cajas grandes", stored.Title);
            Assert.NotNull(stored.FinishDate);
            Run(() => form.DeleteSubtaskAsyncCommand.Execute(subtask));
            // The form's list empties at once, and the next line checks that the server matches.
            Assert.Empty(form.Subtasks);
            Assert.Empty(Stored());
        }
    }
}
