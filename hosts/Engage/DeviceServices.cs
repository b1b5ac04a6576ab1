using System;
using System.Globalization;
using System.IO;
using MobileApp;
using Plugin.Settings;
using SkiaSharp;
using Xamarin.Forms;

// The device services the pages fetch from the DependencyService, which the platform head of a phone registers
// (Program.Init does here); no file of the app holds them, so they are written from their callers on what this
// machine has: the app's settings store, its culture, its files, the system's URI handling and SkiaSharp for images.
namespace Engage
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
        static string Folder => Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "Documents");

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

    /// <summary>
    /// The photo of a meter read, made small enough to send: scaled down to at most MaxSide pixels on its longer side
    /// and stored as a JPEG of the given quality.
    /// </summary>
    public class MediaService : IMediaService
    {
        const int MaxSide = 1024, Quality = 80;

        public byte[] ResizeImage(byte[] imageData)
        {
            using var original = SKBitmap.Decode(imageData) ?? throw new ArgumentException("The photo is no image.", nameof(imageData));
            var scale = Math.Min(1.0, (double)MaxSide / Math.Max(original.Width, original.Height));
            using var resized = scale < 1 ? original.Resize(new SKImageInfo((int)Math.Round(original.Width * scale), (int)Math.Round(original.Height * scale)), new SKSamplingOptions(SKCubicResampler.Mitchell)) : null;
            using var image = SKImage.FromBitmap(resized ?? original);
            using var data = image.Encode(SKEncodedImageFormat.Jpeg, Quality);
            return data.ToArray();
        }
    }

    /// <summary>The app icon's badge of unread notifications: shown on the device's screen.</summary>
    public class ShortcutBadger : IShortcutBadger
    {
        public void ApplyCount(int count) => FormsDevice.Screen.Print($"[badge] {count}");

        public void RemoveCount() => FormsDevice.Screen.Print("[badge] none");
    }
}
