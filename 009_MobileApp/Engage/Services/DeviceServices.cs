using System;
using System.Globalization;
using System.IO;
using Plugin.Settings;
using Xamarin.Forms;

[assembly: Dependency(typeof(MobileApp.Services.CredentialsService))]
[assembly: Dependency(typeof(MobileApp.Services.InfoService))]
[assembly: Dependency(typeof(MobileApp.Services.LocalizeService))]
[assembly: Dependency(typeof(MobileApp.Services.FileService))]
[assembly: Dependency(typeof(MobileApp.Services.DialerService))]

// The device services the pages fetch from the DependencyService, which the platform projects
// of a phone would register; there is none for this app, so they are written here on what any
// platform has: the app's settings store, its culture, its files and the system's URI handling.
namespace MobileApp.Services
{
    /// <summary>The login and its token, kept together in the app's settings store.</summary>
    public class CredentialsService : ICredentialsService
    {
        const string UserNameKey = "CredentialsUserName";
        const string AuthTokenKey = "CredentialsAuthToken";

        public string UserName => CrossSettings.Current.GetValueOrDefault(UserNameKey, null);

        public string AuthToken => CrossSettings.Current.GetValueOrDefault(AuthTokenKey, null);

        public void SaveCredentials(string username, string authToken)
        {
            CrossSettings.Current.AddOrUpdateValue(UserNameKey, username);
            CrossSettings.Current.AddOrUpdateValue(AuthTokenKey, authToken);
        }

        public void DeleteCredentials()
        {
            CrossSettings.Current.Remove(UserNameKey);
            CrossSettings.Current.Remove(AuthTokenKey);
        }

        public bool DoCredentialsExist() => !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(AuthToken);
    }

    /// <summary>The version of this app (its assembly), which the gateway's version check judges.</summary>
    public class InfoService : IInfoService
    {
        public string AppVersion => typeof(InfoService).Assembly.GetName().Version.ToString();
    }

    /// <summary>The language the user runs the device in.</summary>
    public class LocalizeService : ILocalize
    {
        public string GetCurrent() => CultureInfo.CurrentUICulture.Name;
    }

    /// <summary>The documents the app downloads, kept in its own folder and opened by the system.</summary>
    public class FileService : IFile
    {
        static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), Constants.AppName, "Documents");

        public bool CheckFileAsync(string filename) => File.Exists(Path.Combine(Folder, filename));

        public void OpenFileAsync(string filename) => Device.OpenUri(new Uri(Path.Combine(Folder, filename)));

        public void SaveFileAsync(string filename, string contentType, MemoryStream s)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(Path.Combine(Folder, filename), s.ToArray());
            OpenFileAsync(filename);
        }

        public byte[] ReadFileStream(string path) => File.ReadAllBytes(path);

        public void DeleteFileAsync()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }

    /// <summary>Hands the number to the system's dialer.</summary>
    public class DialerService : IDialer
    {
        public bool Dial(string number)
        {
            Device.OpenUri(new Uri("tel:" + number));
            return true;
        }
    }
}
