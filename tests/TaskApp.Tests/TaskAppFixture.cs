using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Application.MobileApp.Configurations;
using Application.Platform.Interfaces.Repositories;
using Application.Shared.Helpers;
using Application.Shared.ContactRequests;
using Application.Shared.PortfolioRequests;
using Application.Shared.ProjectCollaboratorRequests;
using Application.Shared.ProjectRequests;
using Application.Shared.TaskRequests;
using Application.Shared.UserRequests;
using Application.Shared.UserResponses;
using Domain.Enums;
using Microsoft.Extensions.DependencyInjection;
using MobileApp;
using MobileApp.SharedPopupsViewModels;
using MobileApp.TaskViewModels;
using MobileApp.UserViewModels;
using Newtonsoft.Json.Linq;
using Prism.Events;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TaskApp.Tests
{
    /// <summary>
    /// One stand-in server (stubs/TaskApiServer, a child process on a free port, its console lines kept) for the
    /// test run, TASKS_API_URI pointed at it, the device (stubs/FormsDevice) with its data in a temporary folder,
    /// the app started as the host starts it (the host's Program.Start, then the real App), toasts recorded.
    /// Code that touches the app runs on the device through Run.
    /// </summary>
    public static class TaskAppFixture
    {
        static readonly Process Server;
        static readonly ConcurrentQueue<string> ServerLines = new ConcurrentQueue<string>();
        static int users;

        public static string ApiUri { get; }
        public static Dialogs Dialogs { get; } = new Dialogs();
        public static App App { get; private set; }
        public static IUnitOfWork UnitOfWork => Startup.ServiceProvider.GetService<IUnitOfWork>();

        /// <summary>The app's navigation service (tied to no page: a relative path goes on from the page on screen).</summary>
        public static INavigationService Navigation => (INavigationService)App.Container.Resolve(typeof(INavigationService));
        public static IEventAggregator Events => (IEventAggregator)App.Container.Resolve(typeof(IEventAggregator));

        static TaskAppFixture()
        {
            var dll = Path.Combine(AppContext.BaseDirectory, "TaskApiServer.dll");
            Server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:0")
            {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory
            });
            var server = Server;
            AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
            // The handlers touch locals only: a static of this class read on their thread would wait for this constructor.
            var lines = ServerLines;
            var started = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Server.OutputDataReceived += (_, e) =>
            {
                if (e.Data == null) { started.TrySetException(new InvalidOperationException("TaskApiServer ended")); return; }
                lines.Enqueue(e.Data);
                if (e.Data.StartsWith("TaskApiServer listening on ")) started.TrySetResult(e.Data.Substring(27).Split(',')[0].Trim());
            };
            Server.BeginOutputReadLine();
            Server.ErrorDataReceived += (_, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
            Server.BeginErrorReadLine();
            if (!started.Task.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("TaskApiServer did not start: " + string.Join("\n", ServerLines));
            ApiUri = started.Task.Result.TrimEnd('/');

            Environment.SetEnvironmentVariable("TASKS_API_URI", ApiUri);
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("taskapp-tests").FullName);
            // A response read and handed on by a worker thread under load needs longer than the default quiet time.
            Environment.SetEnvironmentVariable("FORMSDEVICE_QUIET_MS", "300");
            // On a thread of its own: outside FormsDevice.Device.Run no test thread is the main thread or runs its loop.
            var init = new Thread(() => FormsDevice.Device.Init("TaskApp"));
            init.Start();
            init.Join();
            UserDialogs.Instance = Dialogs;
            Program.Start();
            Run(() => { App = new App(new PlatformInitializer()); return Task.CompletedTask; });
        }

        /// <summary>Runs work on the device's main thread until it and what the app queued meanwhile are done.</summary>
        public static void Run(Func<Task> work) => FormsDevice.Device.Run(work);

        public static void Run(Action work) => Run(() => { work(); return Task.CompletedTask; });

        /// <summary>The server's console lines so far ("[mail] …" among them).</summary>
        public static IReadOnlyList<string> Lines => ServerLines.ToList();

        /// <summary>Waits for the last server line that holds every part given (e.g. "[mail] To ana@…", "verify").</summary>
        public static string WaitForLine(params string[] parts)
        {
            for (var waited = 0; waited < 10_000; waited += 50)
            {
                var line = ServerLines.LastOrDefault(l => parts.All(p => l.Contains(p, StringComparison.OrdinalIgnoreCase)));
                if (line != null)
                    return line;
                Thread.Sleep(50);
            }
            throw new TimeoutException("No server line with " + string.Join(", ", parts));
        }

        /// <summary>Opens the verification link last printed for the e-mail (as the user does from the mail).</summary>
        public static void VerifyEmail(string email)
        {
            var line = WaitForLine("[mail] To " + email, "verify");
            using var http = new HttpClient();
            http.GetAsync(line.Substring(line.IndexOf("http", StringComparison.Ordinal))).Result.EnsureSuccessStatusCode();
        }

        /// <summary>A fresh, unused e-mail address.</summary>
        public static string NewEmail(string name = "user") => $"{name}{Interlocked.Increment(ref users)}.{Guid.NewGuid().ToString("N")[..6]}@example.org";

        public const string Password = "Secreto#2024";

        /// <summary>
        /// Signs up a fresh user through the app's repository (verified through the printed link when asked),
        /// signs in and keeps the session in the device's preferences as LoginViewModel does. Call inside Run.
        /// </summary>
        public static async Task<string> SignInNewUserAsync(string firstName = "Ana", string lastName = "Prueba", bool verified = true)
        {
            ForgetEarlierScreens();
            var email = NewEmail(firstName.ToLowerInvariant());
            var (code, _) = await UnitOfWork.UserRepository.SignUpUserAsync(new SignUpUserRequest(email, firstName, lastName, Password));
            if (code != APIResponseCodeType.Success)
                throw new InvalidOperationException("Sign-up refused: " + code);
            if (verified)
                VerifyEmail(email);
            var (signInCode, data) = await UnitOfWork.UserRepository.SignInUserWithPasswordAsync(new SignInUserWithPasswordRequest(email, Password));
            if (signInCode != APIResponseCodeType.Success)
                throw new InvalidOperationException("Sign-in refused: " + signInCode);
            var user = DeserializationHelpers.DeserializeData<SignInUserResponse>(data);
            new LoginViewModel(Navigation).SetInitialPreferences(email, user.FirstName, user.Id, user.LastName, user.RefreshToken, user.Token);
            Preferences.Set("IsEmailVerified", verified);
            return email;
        }

        /// <summary>
        /// Drops the event subscriptions of the view models of earlier tests' screens: Prism holds subscribers weakly,
        /// so they go with their pages, while the stand-in keeps them and they would act on another user's events.
        /// </summary>
        static void ForgetEarlierScreens()
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            foreach (var prismEvent in ((System.Collections.IDictionary)typeof(EventAggregator).GetField("_events", flags).GetValue(Events)).Values)
                ((System.Collections.IList)typeof(EventBase).GetField("_subscriptions", flags).GetValue(prismEvent)).Clear();
        }

        /// <summary>Data of the signed-in user's account, made through the app's repositories. Call inside Run.</summary>
        public static async Task<string> CreatePortfolioAsync(string name) =>
            Id(await UnitOfWork.PortfolioRepository.CreateAsync(new CreatePortfolioRequest(name), UserConfigurations.Token));

        public static async Task<string> CreateProjectAsync(string name, string portfolioId = null) =>
            Id(await UnitOfWork.ProjectRepository.CreateAsync(new CreateProjectRequest(name, portfolioId, new List<CreateProjectInvitationRequest>()), UserConfigurations.Token));

        /// <summary>A task of the signed-in user; its dates are days from today (at noon), null for none.</summary>
        public static async Task<string> CreateTaskAsync(string title, int? startInDays = null, int? deadlineInDays = null, string projectId = null)
        {
            var request = new CreateTaskRequest
            {
                Title = title, ProjectId = projectId, IsTheLast = true,
                StartDate = startInDays.HasValue ? DateTime.Today.AddDays(startInDays.Value).AddHours(12) : null,
                Deadline = deadlineInDays.HasValue ? DateTime.Today.AddDays(deadlineInDays.Value).AddHours(12) : null
            };
            var (code, data) = await UnitOfWork.TaskRepository.CreateAsync(request, UserConfigurations.Token);
            return code == APIResponseCodeType.Success ? (string)JArray.FromObject(data)[0]["id"] : throw new InvalidOperationException("Task/Create: " + code);
        }

        /// <summary>Home, in the team view when asked.</summary>
        internal static HomeViewModel Home(bool team = false)
        {
            Run(async () => await Navigation.NavigateAsync("/MasterPage/NavigationPage/HomePage"));
            var home = ViewModel<HomeViewModel>();
            if (team)
                Run(() =>
                {
                    home.SelectedIndex = 1;
                    home.ChangeViewCommand.Execute();
                });
            return home;
        }

        /// <summary>Signs in again as the user of the e-mail, as the login page does.</summary>
        public static void SignInAs(string email) => Run(async () =>
        {
            var user = DeserializationHelpers.DeserializeData<SignInUserResponse>(
                (await UnitOfWork.UserRepository.SignInUserWithPasswordAsync(new SignInUserWithPasswordRequest(email, Password))).Item2);
            new LoginViewModel(Navigation).SetInitialPreferences(email, user.FirstName, user.Id, user.LastName, user.RefreshToken, user.Token);
        });

        /// <summary>Chooses the option in the single-option picker on screen.</summary>
        public static void Pick(string option) => Run(() =>
        {
            var picker = ViewModel<SingleOptionPickerViewModel>();
            picker.SelectedSingleOption = picker.SingleOptions.Single(o => o.Value == option);
            picker.SelectSingleOptionAsyncCommand.Execute();
        });

        /// <summary>
        /// Lucia shares her subfolder "Mudanza" with her contact Mateo, who accepts; then, on the task form opened from
        /// Home's '+', she makes the task "Embalar libros" there for him. Lucia stays signed in; gives Mateo's e-mail.
        /// </summary>
        public static string TaskForMateo()
        {
            string mateo = null;
            Run(async () =>
            {
                mateo = await SignInNewUserAsync("Mateo", "Rios");
                var (mateoToken, mateoId) = (UserConfigurations.Token, UserConfigurations.Id);
                await SignInNewUserAsync("Lucia", "Mendez");
                var contactId = Id(await UnitOfWork.ContactRepository.CreateAsync(new CreateContactRequest(mateoId), UserConfigurations.Token));
                await UnitOfWork.ContactRepository.AcceptContactInvitationByIdAsync(new AcceptContactInvitationByIdRequest(contactId), mateoToken);
                var invitations = new List<CreateProjectInvitationRequest> { new CreateProjectInvitationRequest("{e085eb95-acc6-46a9-802f-e073cfb9153f}", contactId) };
                var projectId = Id(await UnitOfWork.ProjectRepository.CreateAsync(new CreateProjectRequest("Mudanza", null, invitations), UserConfigurations.Token));
                await UnitOfWork.ProjectCollaboratorRepository.AcceptProjectInvitationByIdAsync(new AcceptOrRejectProjectInvitationByIdRequest(projectId), mateoToken);
            });
            Run(() => Home().OpenAddPickerAsyncCommand.Execute());
            Run(() => ViewModel<AddPickerViewModel>().OpenTaskFormAsyncCommand.Execute());
            var form = ViewModel<TaskFormViewModel>();
            Run(() => form.OpenFolderPickerAsyncCommand.Execute());
            Pick("Mudanza");
            Run(() => form.OpenResponsablePickerAsyncCommand.Execute());
            Pick("Mateo Rios");
            Run(() =>
            {
                form.Title = "Embalar libros";
                form.Description = "Cajas del salón";
                form.SaveTaskAsyncCommand.Execute();
            });
            return mateo;
        }

        static string Id((APIResponseCodeType Code, object Data) reply) =>
            reply.Code == APIResponseCodeType.Success ? (string)JObject.FromObject(reply.Data)["id"] : throw new InvalidOperationException("Refused: " + reply.Code);

        /// <summary>The page on screen: the top popup, else the top modal page, else the current page of the main page's chain.</summary>
        public static Page CurrentPage
        {
            get
            {
                var popups = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack;
                if (popups.Count > 0)
                    return popups[popups.Count - 1];
                var page = Xamarin.Forms.Application.Current.MainPage;
                while (true)
                {
                    var modal = page.Navigation.ModalStack;
                    var next = modal.Count > 0 && modal[modal.Count - 1] != page ? modal[modal.Count - 1] : page switch
                    {
                        MasterDetailPage m => m.Detail,
                        NavigationPage n => n.CurrentPage,
                        TabbedPage t => t.CurrentPage,
                        _ => null
                    };
                    if (next == null || next == page)
                        return page;
                    page = next;
                }
            }
        }

        /// <summary>The view model of the page on screen.</summary>
        public static T ViewModel<T>() where T : class => CurrentPage?.BindingContext as T
            ?? throw new InvalidOperationException($"{CurrentPage?.GetType().Name} on screen, not a page of {typeof(T).Name}");
    }

    /// <summary>The console dialogs, with every toast and alert message recorded.</summary>
    public class Dialogs : ConsoleUserDialogs, IUserDialogs
    {
        public ConcurrentQueue<string> Messages { get; } = new ConcurrentQueue<string>();
        public string Last => Messages.LastOrDefault();
        IDisposable IUserDialogs.Toast(string title, TimeSpan? dismissTimer) { Messages.Enqueue(title); return Toast(title, dismissTimer); }
        IDisposable IUserDialogs.Alert(string message, string title, string okText) { Messages.Enqueue(message); return Alert(message, title, okText); }
        Task IUserDialogs.AlertAsync(string message, string title, string okText) { Messages.Enqueue(message); return AlertAsync(message, title, okText); }
    }
}
