// Stand-in for the Xam.Plugin.Media package: the camera and the gallery, written from their callers. They are the
// device's (Xamarin.Essentials.MediaPicker): the photo is the image file the user gives there, brought to the size and
// JPEG quality the options ask for (SkiaSharp).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using SkiaSharp;
using Xamarin.Essentials;

namespace Plugin.Media.Abstractions
{
    /// <summary>Medium is half the photo's width and height; Full keeps them.</summary>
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
        /// A taken photo is written to Directory/Name under the app's folder, and with SaveToAlbum also to the device's
        /// gallery (Pictures/Directory/Name beside the app's folder); a picked one stays where it is unless the options
        /// change it, then the changed copy is in the app's cache. Nothing given (the camera or gallery closed) gives null.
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

                options = options ?? new StoreCameraMediaOptions();
                var name = options.Name ?? photo.FileName;
                var path = Path.Combine(FileSystem.AppDataDirectory, options.Directory ?? string.Empty, name);
                Save(photo.FullPath, path, options.PhotoSize, options.CompressionQuality);
                string albumPath = null;
                if (options.SaveToAlbum)
                {
                    albumPath = Path.Combine(Path.GetDirectoryName(FileSystem.AppDataDirectory), "Pictures", options.Directory ?? string.Empty, name);
                    Directory.CreateDirectory(Path.GetDirectoryName(albumPath));
                    File.Copy(path, albumPath, true);
                }

                return new MediaFile(path, albumPath);
            }

            public async Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
            {
                var photo = await MediaPicker.PickPhotoAsync();
                if (photo == null)
                {
                    return null;
                }

                if (options == null || options.PhotoSize == PhotoSize.Full && options.CompressionQuality >= 100)
                {
                    return new MediaFile(photo.FullPath, null);
                }

                var path = Path.Combine(FileSystem.CacheDirectory, Guid.NewGuid().ToString("N") + ".jpg");
                Save(photo.FullPath, path, options.PhotoSize, options.CompressionQuality);
                return new MediaFile(path, null);
            }

            /// <summary>The photo at the size asked for, as a JPEG of the quality asked for (a full photo at 100 is copied).</summary>
            private static void Save(string source, string target, PhotoSize size, int quality)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                if (size == PhotoSize.Full && quality >= 100)
                {
                    File.Copy(source, target, true);
                    return;
                }

                using var original = SKBitmap.Decode(source) ?? throw new InvalidDataException("The photo is no image: " + source);
                using var resized = size == PhotoSize.Medium
                    ? original.Resize(new SKImageInfo(Math.Max(1, original.Width / 2), Math.Max(1, original.Height / 2)), new SKSamplingOptions(SKCubicResampler.Mitchell))
                    : null;
                using var image = SKImage.FromBitmap(resized ?? original);
                using var data = image.Encode(SKEncodedImageFormat.Jpeg, Math.Clamp(quality, 0, 100));
                File.WriteAllBytes(target, data.ToArray());
            }
        }
    }
}
