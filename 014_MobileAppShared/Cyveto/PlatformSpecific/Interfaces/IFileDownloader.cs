using System;

namespace MobileApp.Shared.PlatformSpecific.Interfaces
{
    /// <summary>
    /// Downloads a file (a bill PDF) to the device and reports it through OnFileDownloaded.
    /// </summary>
    public interface IFileDownloader
    {
        event EventHandler<DownloadEventArgs> OnFileDownloaded;

        /// <summary>
        /// Fetches url with the bearer token into folder/fileName; OnFileDownloaded follows, with
        /// a null PathToFile when it failed.
        /// </summary>
        void DownloadFile(string url, string folder, string fileName, string accessToken);

        bool HasWriteExternalStoragePermission();

        void RequestWriteExternalStoragePermission();
    }

    public class DownloadEventArgs : EventArgs
    {
        public DownloadEventArgs(string pathToFile, bool showDocument)
        {
            PathToFile = pathToFile;
            ShowDocument = showDocument;
        }

        /// <summary>As the loyalty app's Android downloader reports a finished download.</summary>
        public DownloadEventArgs(bool fileSaved, string pathToFile, bool showDocument) : this(pathToFile, showDocument) { }

        public string PathToFile { get; }

        /// <summary>
        /// Whether the file should be opened for the user once downloaded.
        /// </summary>
        public bool ShowDocument { get; }
    }
}
