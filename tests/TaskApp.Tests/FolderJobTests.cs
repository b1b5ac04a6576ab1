/*
 * Drives the task app's folder, subfolder, sharing, contact, notification and reminder screens
 * through their view models, mostly one command per Run. It then checks the result both on the
 * view models and on the server, reading back through the repositories with the signed-in user's
 * token. AnaAndBeto and InvitedToViaje set up two linked users and a subfolder that one shares
 * with the other. Server and Names turn repository answers into sorted name lists, so assertions
 * don't depend on the order the server returns. Tests that change the dialog responder or the API
 * address put them back in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using Application.MobileApp.Configurations;
using Application.Shared.ContactRequests;
using Application.Shared.PortfolioRequests;
using Application.Shared.ProjectCollaboratorRequests;
using Application.Shared.ProjectRequests;
using MobileApp.ConfigurationsViewsViewModel;
using MobileApp.DirectoryViewModels;
using MobileApp.FolderViewModels;
using MobileApp.NotificationsViewModels;
using MobileApp.SharedPopupsViewModels;
using MobileApp.SubfolderViewModels;
using MobileApp.TaskViewModels;
using Newtonsoft.Json.Linq;
using Xunit;
using static TaskApp.Tests.TaskAppFixture;

namespace TaskApp.Tests
{
    /// <summary>Jobs TASK-17 … TASK-26: folders, subfolders and sharing, contacts, notifications and reminders.</summary>
    public class FolderJobTests
    {
        // The server's answer of a call of the signed-in user, as JSON.
        static JToken Server(System.Func<string, System.Threading.Tasks.Task<(Domain.Enums.APIResponseCodeType, object)>> call)
        {
            JToken data = null;
            // The second item of the answer becomes JSON, and the response code is not checked. A
            // null answer becomes an empty array, so Assert.Empty and Names still work on it.
            Run(async () => data = JToken.FromObject((await call(UserConfigurations.Token)).Item2 ?? new JArray()));
            return data;
        }

        /// <summary>
        /// Reads one string property from each item (name by default, firstName for contacts) and
        /// sorts the values, so answers Viaje, Casa and Casa, Viaje both compare as Casa, Viaje.
        /// </summary>
        static string[] Names(JToken items, string name = "name") => items.Select(e => (string)e[name]).OrderBy(n => n).ToArray();

        /// <summary>
        /// Shared subfolders of the signed-in user, with no portfolio id and status true. The
        /// sharing tests expect this to be empty once the last collaborator is gone.
        /// </summary>
        static JToken SharedProjects() => Server(t => UnitOfWork.ProjectRepository.GetSharedProjectsByPortfolioIdAndStatusAsync(new GetSharedProjectsByPortfolioIdAndStatusRequest(null, true), t));

        // Beto and then Ana sign up; Ana (signed in) has sent Beto a contact request, accepted when asked. Gives
        // Beto's e-mail and token, and the contact's id.
        static (string Email, string Token, string ContactId) AnaAndBeto(bool accepted = true)
        {
            // These are filled inside the Run lambda and returned after it. Beto's token has to be
            // kept here, because after the second sign-up the signed-in user is the other one.
            string email = null, token = null, contactId = null;
            Run(async () =>
            {
                // Beto signs up first so his id can be read before the next sign-up replaces the
                // signed-in user.
                email = await SignInNewUserAsync("Beto", "Ramos");
                (token, var id) = (UserConfigurations.Token, UserConfigurations.Id);
                // No names are given here: this is the user shown as Ana Prueba in TASK_20.
                await SignInNewUserAsync();
                // Ana's token sends the request to Beto's id. The created contact's id is read
                // from the id property of the answer.
                contactId = (string)JObject.FromObject((await UnitOfWork.ContactRepository.CreateAsync(new CreateContactRequest(id), UserConfigurations.Token)).Item2)["id"];
                // Beto accepts with his own token. With accepted false the request stays pending,
                // and TASK_24 answers it from Beto's inbox.
                if (accepted)
                    await UnitOfWork.ContactRepository.AcceptContactInvitationByIdAsync(new AcceptContactInvitationByIdRequest(contactId), token);
            });
            // Ana is still the signed-in user when this returns.
            return (email, token, contactId);
        }

        [Fact]
        public void TASK_17_CreateAndRenameFolder()
        {
            Run(async () => await SignInNewUserAsync());
            Run(() => Home().OpenAddPickerAsyncCommand.Execute());
            Run(() => ViewModel<AddPickerViewModel>().OpenFolderFormAsyncCommand.Execute());
            Run(() =>
            {
                // A new form starts empty; its Name becomes the folder's name on save.
                var form = ViewModel<PortfolioFormViewModel>();
                form.Name = "Casa";
                form.SaveFolderAsyncCommand.Execute();
            });
            Run(() => Home().OpenFolderPageAsyncCommand.Execute());
            var folders = ViewModel<FolderViewModel>();
            // Single also asserts that exactly one folder is named Casa.
            Run(() => folders.OpenFolderOptionsPopupAsyncCommand.Execute(folders.PortfoliosToDisplay.Single(f => f.Name == "Casa")));
            Run(() => ViewModel<FolderOptionsViewModel>().OpenFolderFormPopupAsyncCommand.Execute());
            Run(() =>
            {
                var form = ViewModel<PortfolioFormViewModel>();
                // The edit form opens prefilled with the stored name.
                Assert.Equal("Casa", form.Name);
                form.Name = "Hogar";
                form.SaveFolderAsyncCommand.Execute();
            });
            // Read back from the server, so the rename must have reached it and not only the list
            // on screen.
            var stored = Server(t => UnitOfWork.PortfolioRepository.GetPersonalPortfoliosByStatusAsync(new GetPersonalPortfoliosByStatusRequest(true), t));
            Assert.Contains("Hogar", Names(stored));
            // Casa being gone shows the rename changed the folder rather than adding a second one.
            Assert.DoesNotContain("Casa", Names(stored));
        }

        [Fact]
        public void TASK_18_CreateAndEditSubfolder()
        {
            Run(async () =>
            {
                await SignInNewUserAsync();
                // Casa is made directly through the fixture, so only the subfolder goes through
                // the screens.
                await CreatePortfolioAsync("Casa");
            });
            Run(() => Home().OpenAddPickerAsyncCommand.Execute());
            Run(() => ViewModel<AddPickerViewModel>().OpenSubFolderFormAsyncCommand.Execute());
            var form = ViewModel<ProjectFormViewModel>();
            // The parent folder is chosen from this option picker; Pick then answers it with Casa.
            Run(() => form.OpenFolderForProjectOptionPickerAsyncCommand.Execute());
            Pick("Casa");
            Run(() =>
            {
                form.Name = "Cocina";
                form.SaveFolderAsyncCommand.Execute();
            });
            Run(() => Home().OpenSubFolderPageAsyncCommand.Execute(null));
            var subfolders = ViewModel<SubfolderViewModel>();
            var cocina = subfolders.ProjectsToDisplay.Single(p => p.Name == "Cocina");
            // The new subfolder is listed with its parent folder's name.
            Assert.Equal("Casa", cocina.PortfolioName);
            Run(() => subfolders.OpenSubfolderOptionsPopupAsyncCommand.Execute(cocina));
            Run(() => ViewModel<FolderOptionsViewModel>().OpenFolderFormPopupAsyncCommand.Execute());
            Run(() =>
            {
                var edit = ViewModel<ProjectFormViewModel>();
                // Opened from an existing subfolder, the form is titled for editing and prefilled
                // with its name.
                Assert.Equal(("Editar subcarpeta", "Cocina"), (edit.Title, edit.Name));
                edit.Name = "Cocina nueva";
                edit.SaveFolderAsyncCommand.Execute();
            });
            // Queried by the parent folder's id. A single name shows that the edit renamed Cocina
            // rather than adding another subfolder.
            var stored = Server(t => UnitOfWork.ProjectRepository.GetPersonalProjectsByPortfolioIdAndStatusAsync(new GetPersonalProjectsByPortfolioIdAndStatusRequest(cocina.PortfolioId, true), t));
            Assert.Equal(new[] { "Cocina nueva" }, Names(stored));
        }

        [Fact]
        public void TASK_19_DeleteSubfolderAndFolder()
        {
            Run(async () =>
            {
                await SignInNewUserAsync();
                // The result of CreatePortfolioAsync is passed to CreateProjectAsync, which puts
                // Cocina inside Casa.
                await CreateProjectAsync("Cocina", await CreatePortfolioAsync("Casa"));
            });
            Run(() => Home().OpenSubFolderPageAsyncCommand.Execute(null));
            var subfolders = ViewModel<SubfolderViewModel>();
            Run(() => subfolders.OpenSubfolderOptionsPopupAsyncCommand.Execute(subfolders.ProjectsToDisplay.Single(p => p.Name == "Cocina")));
            // Deleting from the options popup has to remove the item from the subfolder list that
            // is already open.
            Run(() => ViewModel<FolderOptionsViewModel>().DeleteFolderAsyncCommand.Execute());
            Assert.DoesNotContain(subfolders.ProjectsToDisplay, p => p.Name == "Cocina");
            Run(() => Home().OpenFolderPageAsyncCommand.Execute());
            var folders = ViewModel<FolderViewModel>();
            // The folder, now without its subfolder, is deleted the same way.
            Run(() => folders.OpenFolderOptionsPopupAsyncCommand.Execute(folders.PortfoliosToDisplay.Single(f => f.Name == "Casa")));
            Run(() => ViewModel<FolderOptionsViewModel>().DeleteFolderAsyncCommand.Execute());
            Assert.DoesNotContain(folders.PortfoliosToDisplay, f => f.Name == "Casa");
            // The server is checked too, so the deletion must have reached it.
            Assert.DoesNotContain("Casa", Names(Server(t => UnitOfWork.PortfolioRepository.GetPersonalPortfoliosByStatusAsync(new GetPersonalPortfoliosByStatusRequest(true), t))));
        }

        // Beto, invited by Ana to her subfolder "Viaje" (accepted when asked), is signed in.
        static void InvitedToViaje(bool accepted)
        {
            // Ana is the signed-in user here; she creates the subfolder and its task.
            var (beto, betoToken, contactId) = AnaAndBeto();
            Run(async () =>
            {
                // The invitation goes to the contact that AnaAndBeto made.
                var invitation = new CreateProjectInvitationRequest("{e085eb95-acc6-46a9-802f-e073cfb9153f}", contactId);
                // The subfolder and its invitation are created in one call; the new subfolder's id
                // is read from the answer.
                var projectId = (string)JObject.FromObject((await UnitOfWork.ProjectRepository.CreateAsync(
                    new CreateProjectRequest("Viaje", null, new List<CreateProjectInvitationRequest> { invitation }), UserConfigurations.Token)).Item2)["id"];
                // One task, so that the subfolder's task list has something to show.
                await CreateTaskAsync("Reservar hotel", 0, 3, projectId);
                // Unaccepted, the invitation waits in Beto's inbox; TASK_22 answers it from there.
                if (accepted)
                    await UnitOfWork.ProjectCollaboratorRepository.AcceptProjectInvitationByIdAsync(new AcceptOrRejectProjectInvitationByIdRequest(projectId), betoToken);
            });
            // The test continues with Beto signed in.
            SignInAs(beto);
        }

        [Fact]
        public void TASK_20_BrowseFoldersAndSubfolders()
        {
            InvitedToViaje(accepted: true);
            // With team: true, Home opens in the team view, where Ana's shared subfolder is listed
            // for Beto.
            Run(() => Home(team: true).OpenFolderPageAsyncCommand.Execute());
            var folders = ViewModel<FolderViewModel>();
            // Single also asserts that Beto sees exactly one folder.
            Run(() => folders.SelectedFolderAsyncCommand.Execute(folders.PortfoliosToDisplay.Single()));
            var subfolders = ViewModel<SubfolderViewModel>();
            var viaje = subfolders.ProjectsToDisplay.Single(p => p.Name == "Viaje");
            Run(() => subfolders.OpenSubfolderOptionsPopupAsyncCommand.Execute(viaje));
            Run(() => ViewModel<FolderOptionsViewModel>().OpenFolderDetailsPopupAsyncCommand.Execute());
            var details = ViewModel<ProjectDetailsViewModel>().SelectedProject;
            // The details show Ana as the creator even though Beto is the one viewing.
            Assert.Equal(("Viaje", "Ana Prueba"), (details.Name, details.Creator.FullName));
            // Leaves the details popup before the subfolder itself is selected.
            Run(async () => await Navigation.GoBackAsync());
            Run(() => subfolders.SelectedSubFolderAsyncCommand.Execute(viaje));
            Assert.Equal(new[] { "Reservar hotel" }, ViewModel<TasksListViewModel>().TasksToDisplay.Select(t => t.Title));
        }

        [Fact]
        public void TASK_21_ShareSubfolder()
        {
            // Ana is signed in, with Beto as an accepted contact; the returned values aren't
            // needed.
            AnaAndBeto();
            Run(async () => await CreateProjectAsync("Viaje"));
            Run(() => Home().OpenSubFolderPageAsyncCommand.Execute(null));
            var subfolders = ViewModel<SubfolderViewModel>();
            // This helper is used twice: once to add Beto and once, after the switch to the team
            // view, to remove him.
            ProjectFormViewModel EditViaje()
            {
                Run(() => subfolders.OpenSubfolderOptionsPopupAsyncCommand.Execute(subfolders.ProjectsToDisplay.Single(p => p.Name == "Viaje")));
                Run(() => ViewModel<FolderOptionsViewModel>().OpenFolderFormPopupAsyncCommand.Execute());
                return ViewModel<ProjectFormViewModel>();
            }
            var form = EditViaje();
            Run(() => form.OpenCollaboratorPickerAsyncCommand.Execute());
            Run(() =>
            {
                var picker = ViewModel<CollaboratorPickerViewModel>();
                // Selecting only marks the option. SaveContactsAsyncCommand passes the choice back
                // to the form.
                picker.MultipleOptions.Single(o => o.Value == "Beto Ramos").IsSelected = true;
                picker.SaveContactsAsyncCommand.Execute();
            });
            // The collaborator reaches the server only when the subfolder form itself is saved.
            Run(() => form.SaveFolderAsyncCommand.Execute());
            // Expects one shared subfolder with Beto as its one collaborator.
            var collaborator = SharedProjects().Single()["projectCollaborators"].Single();
            Assert.Equal(("Beto", "Ramos"), ((string)collaborator["firstName"], (string)collaborator["lastName"]));
            // Shared, the subfolder is also in the team view.
            Run(() =>
            {
                // Index 1 switches the subfolder list to the team view before the second edit.
                subfolders.SelectedPersonalIndex = 1;
                subfolders.ChangePersonalViewCommand.Execute();
            });
            form = EditViaje();
            // Removing the only collaborator and saving leaves nothing shared.
            Run(() => form.DeleteProjectCollaboratorAsyncCommand.Execute(form.ProjectCollaborators.Single()));
            Run(() => form.SaveFolderAsyncCommand.Execute());
            Assert.Empty(SharedProjects());
        }

        [Fact]
        public void CollaboratorPicker_SavesAChoiceHiddenBySearch()
        {
            AnaAndBeto();
            Run(async () => await CreateProjectAsync("Viaje"));
            Run(() => Home().OpenSubFolderPageAsyncCommand.Execute(null));
            var subfolders = ViewModel<SubfolderViewModel>();
            Run(() => subfolders.OpenSubfolderOptionsPopupAsyncCommand.Execute(subfolders.ProjectsToDisplay.Single(p => p.Name == "Viaje")));
            Run(() => ViewModel<FolderOptionsViewModel>().OpenFolderFormPopupAsyncCommand.Execute());
            var form = ViewModel<ProjectFormViewModel>();
            Run(() => form.OpenCollaboratorPickerAsyncCommand.Execute());
            Run(() =>
            {
                var picker = ViewModel<CollaboratorPickerViewModel>();
                picker.MultipleOptions.Single(o => o.Value == "Beto Ramos").IsSelected = true;
                // This search hides Beto's option after he was selected, yet the saved choice must
                // still include him.
                picker.SearchText = "Carla";
                picker.SaveContactsAsyncCommand.Execute();
            });
            Run(() => form.SaveFolderAsyncCommand.Execute());
            Assert.Equal("Beto", (string)SharedProjects().Single()["projectCollaborators"].Single()["firstName"]);
        }

        // TASK-22 has no screen of its own: an invitation is answered from its notification in the inbox.
        [Theory]
        [InlineData(true, new[] { "Viaje" })]
        [InlineData(false, new string[0])]
        public void TASK_22_AnswerSubfolderInvitation(bool accept, string[] shared)
        {
            // Beto is signed in and his invitation is still pending.
            InvitedToViaje(accepted: false);
            Run(() => Home().OpenInboxAsyncCommand.Execute());
            var inbox = ViewModel<NotificationsListViewModel>();
            // The confirm dialog answers with accept. It is reset in finally, so later tests don't
            // get this answer even if Run throws.
            TaskAppFixture.Dialogs.ConfirmResponder = (_, _, _, _) => System.Threading.Tasks.Task.FromResult(accept);
            try
            {
                // The notification is found by the subfolder name in its text. Answering it raises
                // the confirm dialog.
                Run(() => inbox.UpdateReviewedNotificationAsyncCommand.Execute(inbox.Notifications.Single(n => n.Content.Contains("«Viaje»"))));
            }
            finally
            {
                TaskAppFixture.Dialogs.ConfirmResponder = null;
            }
            // Accepting makes Viaje one of Beto's shared subfolders; declining leaves him none.
            Assert.Equal(shared, Names(SharedProjects()));
            // An accepted invitation opens its subfolder's tasks.
            Assert.Equal(accept, CurrentPage.BindingContext is TasksListViewModel);
            // In both cases no invitation is left pending.
            Assert.Empty(Server(UnitOfWork.ProjectRepository.GetAllInvitationProjectsAsync));
        }

        [Fact]
        public void TASK_23_Directory()
        {
            // Only Beto's e-mail is needed; Ana stays signed in.
            var beto = AnaAndBeto().Email;
            Run(() => Home().OpenDirectoryAsyncCommand.Execute(null));
            var directory = ViewModel<DirectoryListViewModel>();
            // Ana removes Beto from her contacts, so he can be found again by search.
            Run(() => directory.DeleteContactAsyncCommand.Execute(directory.Contacts.Single(c => c.FullName == "Beto Ramos")));
            // The repository method is passed directly as the call; Server supplies the token to
            // it.
            Assert.Empty(Server(UnitOfWork.ContactRepository.GetPersonalContactsAsync));
            Run(() =>
            {
                directory.SearchText = beto;
                directory.SearchUserCommand.Execute();
            });
            Run(() => directory.SendInivtationAsyncCommand.Execute(directory.UserSearchResults.Single()));
            // The confirmation text is the last dialog shown.
            Assert.Equal("Solicitud enviada", TaskAppFixture.Dialogs.Last);
            // The server now holds one sent invitation, the one made again to Beto.
            Assert.Single(Server(UnitOfWork.ContactRepository.GetSentContactInvitationsByStatusAsync));
        }

        [Fact]
        public void TASK_24_ContactInbox()
        {
            // Beto signs in while Ana's request is still pending.
            SignInAs(AnaAndBeto(accepted: false).Email);
            Run(() => Home().OpenDirectoryAsyncCommand.Execute(null));
            Run(() => ViewModel<DirectoryListViewModel>().OpenDirectoryInboxAsyncCommand.Execute());
            var inbox = ViewModel<DirectoryInboxViewModel>();
            Run(() => inbox.AcceptInvitationAsyncCommand.Execute(inbox.RecivedInvitations.Single(c => c.FullName == "Ana Prueba")));
            // Accepting removes the request from the received list.
            Assert.Empty(inbox.RecivedInvitations);
            // Beto's contacts now hold Ana, compared by first name.
            Assert.Equal(new[] { "Ana" }, Names(Server(UnitOfWork.ContactRepository.GetPersonalContactsAsync), "firstName"));
        }

        [Fact]
        public void ContactInbox_RefreshShowsANewInvitation()
        {
            // Ana's token is kept so she can still send a request after Beto becomes the signed-in
            // user.
            string anaToken = null;
            Run(async () =>
            {
                await SignInNewUserAsync();
                anaToken = UserConfigurations.Token;
                await SignInNewUserAsync("Beto", "Ramos");
            });
            Run(() => Home().OpenDirectoryAsyncCommand.Execute(null));
            Run(() => ViewModel<DirectoryListViewModel>().OpenDirectoryInboxAsyncCommand.Execute());
            var inbox = ViewModel<DirectoryInboxViewModel>();
            // With nothing received yet, the empty-state animation is shown.
            Assert.True(inbox.IsEmptyLoottieVisible);
            // UserConfigurations.Id is now Beto's, so Ana's request reaches him while his inbox is
            // already open.
            Run(async () => await UnitOfWork.ContactRepository.CreateAsync(new CreateContactRequest(UserConfigurations.Id), anaToken));
            // After the refresh, the inbox hides the empty state and shows its received requests.
            Run(() => inbox.RefreshDataAsyncCommand.Execute());
            Assert.Equal((false, true), (inbox.IsEmptyLoottieVisible, inbox.IsRecivedRequestsVisible));
        }

        [Fact]
        public void TASK_25_NotificationInbox()
        {
            // Signs in as the user TaskForMateo returns, who has a task assigned by another user.
            SignInAs(TaskForMateo());
            Run(() => Home().OpenInboxAsyncCommand.Execute());
            var inbox = ViewModel<NotificationsListViewModel>();
            // The notification is picked by its exact text, which names the assigner and the task.
            var notification = inbox.Notifications.Single(n => n.Content == "Lucia Mendez te asignó la tarea «Embalar libros»");
            // Opening the notification marks it reviewed and ties it to the signed-in user.
            Run(() => inbox.UpdateReviewedNotificationAsyncCommand.Execute(notification));
            Assert.True(notification.IsReviwed);
            Assert.Equal(UserConfigurations.Id, notification.UserId);
            // Back on Home, the notification opens the tasks of its subfolder with the task marked; a tap opens the task.
            var list = ViewModel<TasksListViewModel>();
            // The subfolder shows one task, flagged by the notification.
            var task = list.TasksToDisplay.Single();
            Assert.True(task.IsNotificationIndicatorVisible);
            Run(() => list.SelectedTaskAsyncCommand.Execute(task));
            var form = ViewModel<TaskFormViewModel>();
            // The task form shows the task's title and the subfolder it belongs to.
            Assert.Equal(("Embalar libros", "Mudanza"), (form.Title, form.SelectedSubfolderText));
        }

        [Fact]
        public void TASK_26_DailyReminders()
        {
            Run(async () => await SignInNewUserAsync());
            // The settings are reached by navigating straight to the menu rather than through
            // Home.
            Run(async () => await Navigation.NavigateAsync("/MasterPage/NavigationPage/MenuConfigurations"));
            // Menu entry 0 opens the notification settings.
            Run(() => ViewModel<MenuConfigurationsViewModel>().MenuNavigateAsyncCommand.Execute("0"));
            var settings = ViewModel<NotificationsViewModel>();
            // Setting the checkbox property on its own is enough to make the call to the server.
            Run(() => settings.IsPendingTaskChecked = true);
            Run(() => settings.OpenNotificationSecondHourAsyncCommand.Execute());
            // Pick chooses 21:00H in the hour picker that the command opened.
            Pick("21:00H");
            var reminder = Server(UnitOfWork.UserNotificationRepository.GetUserNotificationAsync).Single();
            // The first reminder hour is not picked here, yet it comes back as 09:00H.
            Assert.Equal(("09:00H", "21:00H"), ((string)reminder["firstDailyReminder"], (string)reminder["secondDailyReminder"]));
            Run(() => settings.IsPendingTaskChecked = false);
            // Unchecking deletes the reminder record.
            Assert.Empty(Server(UnitOfWork.UserNotificationRepository.GetUserNotificationAsync));
        }

        [Fact]
        public void DailyReminders_CheckboxesStayUsableAfterAFailedCall()
        {
            Run(async () => await SignInNewUserAsync());
            Run(async () => await Navigation.NavigateAsync("/MasterPage/NavigationPage/MenuConfigurations"));
            Run(() => ViewModel<MenuConfigurationsViewModel>().MenuNavigateAsyncCommand.Execute("0"));
            var settings = ViewModel<NotificationsViewModel>();
            try
            {
                // The API address points at a local port where the call fails, so checking the box
                // meets a failed request.
                System.Environment.SetEnvironmentVariable("TASKS_API_URI", "http://127.0.0.1:9");
                Run(() => settings.IsAcceptInvitationChecked = true);
            }
            finally
            {
                // Restored even if the Run throws, so later calls reach the server again.
                System.Environment.SetEnvironmentVariable("TASKS_API_URI", ApiUri);
            }
            // The failure is reported in a dialog rather than thrown.
            Assert.Equal("Por el momento no es posible marcar en la lista de notificaciones", TaskAppFixture.Dialogs.Last);
            // Unchecking the box whose record was never made, then checking it again.
            Run(() => settings.IsAcceptInvitationChecked = false);
            // The box is checked again after unchecking it, although its record was never made.
            Run(() => settings.IsAcceptInvitationChecked = true);
            // The failed call must not leave the checkbox disabled.
            Assert.True(settings.IsEnableCheckbox);
            // Exactly one record: the failed attempt made none and the retry made one.
            Assert.Single(Server(UnitOfWork.UserNotificationRepository.GetUserNotificationAsync));
        }
    }
}
