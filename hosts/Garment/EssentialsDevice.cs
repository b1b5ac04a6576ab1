using System;
using System.IO;
using System.Threading.Tasks;
using Devices;
using Devices.Core;
using Devices.Media;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Garment
{
    /// <summary>
    /// The platform's IDevice, on Xamarin.Essentials: values as JSON in the app's preferences, photos from its media
    /// picker, the type number the app sends the server for this platform (Xamarin.Forms' TargetPlatform) and the
    /// app's version.
    /// </summary>
    public class EssentialsDevice : IDevice
    {
        public ISharedStorage SharedStorage { get; } = new PreferencesStorage();

        public IMediaPicker MediaManager { get; } = new EssentialsMediaPicker();

        public int GetTypeNumber()
        {
            return (int)Xamarin.Forms.Device.OS;
        }

        public string GetVersion()
        {
            return AppInfo.VersionString;
        }

        private class PreferencesStorage : ISharedStorage
        {
            public T Get<T>(string key, T defaultValue = default(T))
            {
                var json = Preferences.Get(key, null);
                return json == null ? defaultValue : JsonConvert.DeserializeObject<T>(json);
            }

            // Storing null forgets the key, so it reads as the default again.
            public void Set<T>(T value, string key)
            {
                if (value == null)
                {
                    Preferences.Remove(key);
                }
                else
                {
                    Preferences.Set(key, JsonConvert.SerializeObject(value));
                }
            }
        }

        private class EssentialsMediaPicker : IMediaPicker
        {
            public async Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options)
            {
                return await Read(await MediaPicker.CapturePhotoAsync());
            }

            public async Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options)
            {
                return await Read(await MediaPicker.PickPhotoAsync());
            }

            // The photo's bytes are read at once, so Source can be read as often as needed.
            private static async Task<MediaFile> Read(FileResult photo)
            {
                if (photo == null)
                {
                    throw new TaskCanceledException("No photo was taken");
                }

                var bytes = new MemoryStream();
                using (var stream = await photo.OpenReadAsync())
                {
                    await stream.CopyToAsync(bytes);
                }

                return new MediaFile(photo.FullPath, () => new MemoryStream(bytes.ToArray()));
            }
        }
    }
}
