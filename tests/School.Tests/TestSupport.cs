using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MobileApp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace School.Tests
{
    /// <summary>
    /// One stand-in school server (stubs/SchoolServer, a child process on a free port) for the test run, the SCHOOL_*
    /// settings pointed at it, and the device as the host starts it (School.Program.Start: the console device with the
    /// host's platform services and push receiver), its data in a temporary folder. What the device prints
    /// (notifications, toasts) is kept.
    /// </summary>
    public static class SchoolFixture
    {
        static readonly Process Server;
        static readonly ConcurrentQueue<string> ServerLines = new ConcurrentQueue<string>();
        public static readonly StringWriter Printed = new StringWriter();
        public static string BaseUrl { get; }

        static SchoolFixture()
        {
            Server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "SchoolServer.dll")}\" --urls http://127.0.0.1:0")
            {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
            });
            var server = Server;
            AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
            var lines = ServerLines;
            var started = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Server.OutputDataReceived += (_, e) =>
            {
                if (e.Data == null) { started.TrySetException(new InvalidOperationException("SchoolServer ended")); return; }
                lines.Enqueue(e.Data);
                if (e.Data.StartsWith("SchoolServer listening on ")) started.TrySetResult(e.Data.Substring(26).Split(',')[0].Trim());
            };
            Server.BeginOutputReadLine();
            Server.ErrorDataReceived += (_, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
            Server.BeginErrorReadLine();
            if (!started.Task.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("SchoolServer did not start: " + string.Join("\n", ServerLines));
            BaseUrl = started.Task.Result.TrimEnd('/');

            foreach (var name in new[] { "SCHOOL_API_URL", "SCHOOL_PORTAL_API_URL", "SCHOOL_DIARY_SERVICE_URL" })
                Environment.SetEnvironmentVariable(name, BaseUrl + "/api/");
            Environment.SetEnvironmentVariable("SCHOOL_FAQ_URL", BaseUrl + "/faq");
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("school-tests").FullName);
            // A loaded machine (the other test projects run beside these) may keep the app busy past the device's 10 s.
            Environment.SetEnvironmentVariable("FORMSDEVICE_WAIT_MS", "30000");
            Console.SetOut(Printed);
            // On a thread of its own: outside FormsDevice.Device.Run no test thread is the device's main thread.
            var init = new Thread(Program.Start);
            init.Start();
            init.Join();
        }

        /// <summary>Runs work on the device's main thread until it and what the app queued meanwhile are done.</summary>
        public static void Run(Func<Task> work) => FormsDevice.Device.Run(work);

        /// <summary>The school's side (stubs/SchoolServer /office/…): a pass, a mark or a message, told by push.</summary>
        public static string Office(string what)
        {
            using var http = new HttpClient();
            return http.GetStringAsync(BaseUrl + "/office/" + what).Result;
        }

        /// <summary>The app as the host shows it, driven by screen commands; what the screen printed.</summary>
        public static string Screen(params string[] commands)
        {
            var output = new StringWriter();
            Run(() =>
            {
                FormsDevice.Screen.Run(new App(), new StringReader(string.Join("\n", commands) + "\nquit\n"), output);
                return Task.CompletedTask;
            });
            return output.ToString();
        }
    }

    /// <summary>
    /// Each test starts on a fresh device database with a clean AppSetting; LogIn signs in through the app's own
    /// AppSetting.LogIn against the stand-in server, which syncs the pupils' tables.
    /// </summary>
    public abstract class SchoolTest : IAsyncLifetime
    {
        protected static readonly DateTime Monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));

        static SchoolTest() => System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SchoolFixture).TypeHandle);

        public async Task InitializeAsync()
        {
            if (DbClass._connAsync != null)
            {
                await DbClass._connAsync.CloseAsync();
                DbClass._conn.Close();
                DbClass._conn = null;
                DbClass._connAsync = null;
            }
            var database = Path.Combine(FormsDevice.Device.DataDirectory, "mydb.db");
            if (File.Exists(database))
                File.Delete(database);
            await new DbClass().CreateDateBaseTable();
            AppSetting.Get.currentUser = null;
            AppSetting.activeNetwork = true;
            AppSetting.UpdateBusy = false;
            AppSetting.callPushService = false;
            AppSetting.selDatePicker = DateTime.Today;
            SchoolFixture.Printed.GetStringBuilder().Clear();
        }

        public Task DisposeAsync() => Task.CompletedTask;

        /// <summary>Signs in (by default the parent of both pupils); the first pupil is current.</summary>
        protected static async Task LogIn(string login = "ivanova", string password = "parol")
        {
            var status = await AppSetting.Get.LogIn(login, password);
            Assert.False(status.isHasError, status.GetDescription);
        }

        protected static Task Store(params object[] rows) => AppSetting.Get.dbClassAsync.InsertAllAsync(rows, "OR REPLACE");

        /// <summary>
        /// A local parent login (id 1, token "t1") with pupil 1 of class 10 (school 100), current; for rules that need
        /// no server.
        /// </summary>
        protected static async Task Pupil(Entity.LoginType type = Entity.LoginType.Parent)
        {
            await Store(new Entity.Logins { Id = 1, Login = "ivanova", Password = "pw", Token = "t1", Type = type },
                new Entity.User { Id = 1, Surname = "Иванов", FirstName = "Пётр", DepartmentId = 10 },
                new Entity.Department { Id = 10, UserId = 1, InstituteId = 100, Title = "Школа 1", UserClass = "5 А", EducationPeriodTypeKeyWord = "Quarter" });
            await AppSetting.Get.dbClassAsync.InsertAsync(new Entity.LoginToUser { LoginId = 1, UserId = 1 });
            await AppSetting.Get.SetCurrentUser(1);
        }

        /// <summary>
        /// The tabbed main page the diary view models write to, without building its tabs.
        /// </summary>
        protected static void MainPageShell()
        {
            var shell = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(MobileApp.Views.MainPage));
            typeof(MobileApp.Views.MainPage).GetField("startPage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, shell);
        }

        protected static async Task Until(Func<bool> done)
        {
            for (int i = 0; i < 400 && !done(); i++)
                await Task.Delay(25);
            Assert.True(done(), "timed out");
        }
    }
}
