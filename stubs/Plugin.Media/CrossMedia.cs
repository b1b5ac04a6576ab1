// Stand-in for the Xam.Plugin.Media package: the camera and the gallery, written from their callers.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight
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
        public static IMedia Current { get; } = new NoCameraMedia();

        /// <summary>
        /// This machine has no camera: none is reported, and taking a photo ends as a cancelled
        /// capture (null), as on a device whose user closes the camera. The gallery is the image
        /// file named by the PLUGIN_MEDIA_PICK_FILE environment variable; with none named (or not
        /// there), picking ends as cancelled too.
        /// </summary>
        private class NoCameraMedia : IMedia
        {
            public bool IsCameraAvailable => false;

            public bool IsTakePhotoSupported => false;

            public bool IsPickPhotoSupported => true;

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                return Task.FromResult<MediaFile>(null);
            }

            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
            {
                var file = Environment.GetEnvironmentVariable("PLUGIN_MEDIA_PICK_FILE");
                return Task.FromResult(!string.IsNullOrEmpty(file) && File.Exists(file) ? new MediaFile(Path.GetFullPath(file), null) : null);
            }
        }
    }
}
