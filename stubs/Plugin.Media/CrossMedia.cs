// Stand-in for the Xam.Plugin.Media package: the camera and the gallery, written from their callers. They are the
// device's (Xamarin.Essentials.MediaPicker): the photo is the image file the user gives there.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Medium,
        Full
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }

        public bool SaveToAlbum { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    /// <summary>
    /// A taken or picked photo: Path is the app's copy, AlbumPath the copy saved to the gallery.
    /// </summary>
    public class MediaFile : IDisposable
    {
        public MediaFile(string path, string albumPath)
        {
            Path = path;
            AlbumPath = albumPath;
        }

        public string Path { get; }

        public string AlbumPath { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new DeviceMedia();

        /// <summary>
        /// A taken photo is copied to Directory/Name under the app's folder; the photo given stands for the
        /// album's copy when SaveToAlbum is set. Nothing given (the camera or gallery closed) gives null.
        /// </summary>
        private class DeviceMedia : IMedia
        {
            public bool IsCameraAvailable => true;

            public bool IsTakePhotoSupported => true;

            public bool IsPickPhotoSupported => true;

            public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                var photo = await MediaPicker.CapturePhotoAsync();
                if (photo == null)
                {
                    return null;
                }

                var path = Path.Combine(FileSystem.AppDataDirectory, options?.Directory ?? string.Empty, options?.Name ?? photo.FileName);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.Copy(photo.FullPath, path, true);
                return new MediaFile(path, options?.SaveToAlbum == true ? photo.FullPath : null);
            }

            public async Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
            {
                var photo = await MediaPicker.PickPhotoAsync();
                return photo == null ? null : new MediaFile(photo.FullPath, null);
            }
        }
    }
}
