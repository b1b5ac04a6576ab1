// The platform's DependencyService implementations the e-diary asks for (the Android head's SQLite_Android,
// NotificationHelper, MyPLC_Android, CloseApplication, CheckAndroidVersion and MyDownloadManager, and the toast the
// shared code calls), written from their callers for the console device: files live in the device's data folder,
// notifications, toasts and downloads are printed on its screen.
using System;
using System.IO;
using System.Net.Http;
using MobileApp;
using Xamarin.Forms;

[assembly: Dependency(typeof(School.DatabasePath))]
[assembly: Dependency(typeof(School.Notification))]
[assembly: Dependency(typeof(School.ToastMessage))]
[assembly: Dependency(typeof(School.CloseApplication))]
[assembly: Dependency(typeof(School.AndroidVersion))]
[assembly: Dependency(typeof(School.DownloadManager))]

namespace School
{
    /// <summary>The database file in the app's private folder of the device.</summary>
    public class DatabasePath : ISQLite
    {
        public string GetDatabasePath(string filename)
        {
            Directory.CreateDirectory(FormsDevice.Device.DataDirectory);
            return Path.Combine(FormsDevice.Device.DataDirectory, filename);
        }
    }

    /// <summary>A notification of the device: its title and text on the screen.</summary>
    public class Notification : INotification
    {
        public void CreateNotification(string title, string message, int goUserId) =>
            FormsDevice.Screen.Print($"[notification] {title}: {message?.TrimEnd('\n').Replace("\n", " / ")}");
    }

    /// <summary>Short notices at the bottom of the screen.</summary>
    public class ToastMessage : IToastMessage
    {
        public void LongAlert(string message) => FormsDevice.Screen.Print("[toast] " + message);

        public void ShortAlert(string message) => FormsDevice.Screen.Print("[toast] " + message);
    }

    /// <summary>Closing the app (after a refused version, or "Выход" confirmed) ends the device's screen.</summary>
    public class CloseApplication : ICloseApplication, IMyPLC
    {
        public void closeApplication() => Application.Current?.Quit();

        public void CloseApp() => Application.Current?.Quit();
    }

    /// <summary>The device runs a current Android (10 or later), which follows the system's dark theme.</summary>
    public class AndroidVersion : ICheckAndroidVersion
    {
        public bool CheckAndroidVersionQ() => true;
    }

    /// <summary>The system's download manager: files go to the device's Download folder, in the background.</summary>
    public class DownloadManager : IDownloadManager
    {
        public string GetAbsolutePath() => Path.Combine(FormsDevice.Device.DataDirectory, "Download");

        public void GetDownloadManager(string filename, string newFileName, string downloadUrl) => Download(newFileName, downloadUrl);

        public void InsertIntoMediaStore(string filePath, string fileName) => File.Copy(filePath, Path.Combine(GetAbsolutePath(), fileName), true);

        async void Download(string fileName, string url)
        {
            var path = Path.Combine(GetAbsolutePath(), fileName);
            try
            {
                using var http = new HttpClient();
                var content = await http.GetByteArrayAsync(url);
                Directory.CreateDirectory(GetAbsolutePath());
                await File.WriteAllBytesAsync(path, content);
                FormsDevice.Screen.Print($"[download] {fileName} saved: {path} ({content.Length} bytes)");
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is UnauthorizedAccessException)
            {
                FormsDevice.Screen.Print($"[download] {fileName} failed: {e.Message}");
            }
        }
    }
}
