using System;
using System.IO;

namespace Devices.Core
{
    /// <summary>
    /// A photo taken or picked: where it came from and its bytes, a fresh stream on every read of Source.
    /// </summary>
    public sealed class MediaFile
    {
        private readonly Func<Stream> source;

        public MediaFile(string path, Func<Stream> source)
        {
            Path = path;
            this.source = source ?? throw new ArgumentNullException(nameof(source));
        }

        public string Path { get; }

        public Stream Source => source();
    }

    /// <summary>
    /// How a photo is taken: the longest side in pixels the picture may have (none: as the camera takes it).
    /// </summary>
    public class CameraMediaStorageOptions
    {
        public int? MaxPixelDimension { get; set; }
    }
}

namespace Devices.Media
{
    using System.Threading.Tasks;
    using Devices.Core;

    /// <summary>
    /// The camera and the gallery. A photo the user cancels ends the task as cancelled.
    /// </summary>
    public interface IMediaPicker
    {
        Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options);

        Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options);
    }
}
