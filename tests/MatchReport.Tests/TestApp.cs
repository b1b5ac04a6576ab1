using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Ioc;
using MobileApp;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Services;
using MobileApp.Helpers;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MatchReport.Tests
{
    /// <summary>
    /// One stand-in server (stubs/MatchReportServer, a child process on a free port) for the test run, the app's
    /// settings pointed at it, the device as the host starts it (its data in a temporary folder), dialogs whose
    /// alerts are recorded, the app's own registrations. Screen runs the app on the host's screen with a script.
    /// </summary>
    public static class TestApp
    {
        public const string Username = "jsmith", Password = "Whistle#2024";
        static readonly Process Server;

        public static Dialogs Dialogs { get; } = new Dialogs();

        static TestApp()
        {
            var dll = Path.Combine(AppContext.BaseDirectory, "MatchReportServer.dll");
            Server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:0")
            {
                RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
            });
            var server = Server;
            AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
            string line;
            while ((line = Server.StandardOutput.ReadLine()) != null && !line.StartsWith("MatchReportServer listening on "))
            {
            }
            var uri = (line ?? throw new InvalidOperationException("MatchReportServer did not start")).Substring(31).Split(',')[0].Trim().TrimEnd('/') + "/";
            Environment.SetEnvironmentVariable("MATCHREPORT_API_BASE_URL", uri);
            Environment.SetEnvironmentVariable("MATCHREPORT_REPORTING_BASE_URL", uri);
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("matchreport-tests").FullName);
            // On a thread of its own: outside FormsDevice.Device.Run no test thread is the main thread or runs its loop.
            var init = new Thread(MatchReport.Program.StartDevice);
            init.Start();
            init.Join();
            UserDialogs.Instance = Dialogs;
            ViewModelLocator.Init();
            NavigationHelper.SetupNavigation();
        }

        public static T Get<T>() => SimpleIoc.Default.GetInstance<T>();

        /// <summary>A fresh test: no alerts yet, the official signed in (or out).</summary>
        public static void Start(bool signedIn = true)
        {
            Dialogs.Messages.Clear();
            var auth = Get<IAuthenticationService>();
            auth.LogoutUser();
            if (signedIn && !auth.LoginUser(Username, Password).Result)
                throw new InvalidOperationException("Sign-in refused");
        }

        /// <summary>
        /// Starts the app on the host's screen, runs the commands (then quit) and returns the screens it printed, one
        /// the first and one per command but quit; a screen holds the lines printed meanwhile (loaders, PDFs) before its title.
        /// </summary>
        public static List<string> Screen(params string[] commands)
        {
            var output = new StringWriter();
            FormsDevice.Device.Run(() =>
            {
                MatchReport.Program.Run(new StringReader(string.Join("\n", commands.Append("quit"))), output);
                return Task.CompletedTask;
            });
            return Regex.Split(output.ToString(), @"^> .*\n", RegexOptions.Multiline).SkipLast(1).ToList();
        }

        /// <summary>A match of the official's current or archived reports, by its first team.</summary>
        public static IMatchModel Match(string team1, bool completed = false) =>
            Get<IMatchReportsService>().GetMatches(completed).Result.Single(m => m.Team1Name == team1);
    }

    /// <summary>The console dialogs, with every alert message recorded.</summary>
    public class Dialogs : ConsoleUserDialogs, IUserDialogs
    {
        public ConcurrentQueue<string> Messages { get; } = new ConcurrentQueue<string>();
        IDisposable IUserDialogs.Alert(string message, string title, string okText) { Messages.Enqueue(message); return Alert(message, title, okText); }
        Task IUserDialogs.AlertAsync(string message, string title, string okText) { Messages.Enqueue(message); return AlertAsync(message, title, okText); }
    }
}
