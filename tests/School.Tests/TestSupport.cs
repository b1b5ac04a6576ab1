using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MobileApp;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace School.Tests
{
    /// <summary>
    /// The school's server on a free localhost port: each method answers the rows a test gives it
    /// in the {result, error} envelope; the asked queries are kept.
    /// </summary>
    public sealed class SchoolServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly ConcurrentDictionary<string, Func<Dictionary<string, string>, object>> methods = new ConcurrentDictionary<string, Func<Dictionary<string, string>, object>>(StringComparer.OrdinalIgnoreCase);
        public readonly ConcurrentQueue<(string method, Dictionary<string, string> query)> Asked = new ConcurrentQueue<(string, Dictionary<string, string>)>();
        public string BaseUrl { get; }

        public SchoolServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}/api/";
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Rows, or an error when the function returns (code, text).</summary>
        public void On(string method, Func<Dictionary<string, string>, object> answer) => methods[method] = answer;

        public Dictionary<string, string> LastQuery(string method) => Asked.LastOrDefault(x => x.method.Equals(method, StringComparison.OrdinalIgnoreCase)).query;

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch { return; }
                var method = context.Request.Url.AbsolutePath.Substring("/api/".Length).TrimEnd('/');
                var query = context.Request.QueryString.AllKeys.Where(k => k != null).ToDictionary(k => k, k => context.Request.QueryString[k]);
                Asked.Enqueue((method, query));
                object answer = methods.TryGetValue(method, out var f) ? f(query) : new object[0];
                var body = answer is ValueTuple<int, string> error
                    ? JsonConvert.SerializeObject(new { result = (object)null, error = new { code = error.Item1, description = error.Item2 } })
                    : answer is string raw ? raw
                    : JsonConvert.SerializeObject(new { result = answer, error = new { code = 200, description = "" } });
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }

    /// <summary>
    /// Each test gets a fresh temporary database, a fresh server and a clean AppSetting; the Forms
    /// services the app asks for (platform, database path, notifications) are the test's.
    /// </summary>
    public abstract class SchoolTest : IAsyncLifetime
    {
        protected readonly SchoolServer Server = new SchoolServer();
        readonly string dbPath = Path.Combine(Path.GetTempPath(), "school-" + Guid.NewGuid().ToString("N") + ".db");

        static SchoolTest()
        {
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("school-tests").FullName);
            // On a thread of its own, so no test thread is left as the device's main thread.
            var init = new Thread(() => FormsDevice.Device.Init("School"));
            init.Start();
            init.Join();
            DependencyService.Register<ISQLite, TestDatabase>();
            DependencyService.Register<INotification, TestNotifications>();
        }

        public async Task InitializeAsync()
        {
            Environment.SetEnvironmentVariable("SCHOOL_API_URL", Server.BaseUrl);
            Environment.SetEnvironmentVariable("SCHOOL_PORTAL_API_URL", Server.BaseUrl);
            TestDatabase.Path = dbPath;
            DbClass._conn = null;
            DbClass._connAsync = null;
            await new DbClass().CreateDateBaseTable();
            AppSetting.Get.currentUser = null;
            AppSetting.activeNetwork = true;
            AppSetting.UpdateBusy = false;
            AppSetting.sub_Temp = false;
            TestNotifications.Shown.Clear();
        }

        public async Task DisposeAsync()
        {
            Server.Dispose();
            await DbClass._connAsync.CloseAsync();
            DbClass._conn.Close();
            File.Delete(dbPath);
        }

        protected static Task Store(params object[] rows) => AppSetting.Get.dbClassAsync.InsertAllAsync(rows, "OR REPLACE");

        /// <summary>
        /// One parent login (id 1, token "t1") with pupil 1 of class 10 (school 100), current.
        /// </summary>
        protected async Task<Entity.User> Pupil(Entity.LoginType type = Entity.LoginType.Parent)
        {
            await Store(new Entity.Logins { Id = 1, Login = "ivanova", Password = "pw", Token = "t1", Type = type },
                new Entity.User { Id = 1, Surname = "Иванов", FirstName = "Пётр", DepartmentId = 10 },
                new Entity.Department { Id = 10, UserId = 1, InstituteId = 100, Title = "Школа 1", UserClass = "5 А", EducationPeriodTypeKeyWord = "Quarter" });
            await AppSetting.Get.dbClassAsync.InsertAsync(new Entity.LoginToUser { LoginId = 1, UserId = 1 });
            await AppSetting.Get.SetCurrentUser(1);
            return AppSetting.Get.currentUser;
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
            for (int i = 0; i < 200 && !done(); i++)
                await Task.Delay(25);
            Assert.True(done(), "timed out");
        }
    }

    public class TestDatabase : ISQLite
    {
        public static string Path;
        public string GetDatabasePath(string filename) => Path;
    }

    public class TestNotifications : INotification
    {
        public static readonly List<(string title, string message)> Shown = new List<(string, string)>();
        public void CreateNotification(string title, string message, int goUserId) => Shown.Add((title, message));
    }
}
