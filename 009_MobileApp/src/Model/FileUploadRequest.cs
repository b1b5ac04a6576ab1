namespace MobileApp.Model
{
    /// <summary>
    /// File content travels as a string in FileStream, not as a stream object. All members start
    /// null, and none are checked or defaulted here.
    /// </summary>
    public class FileUploadRequest
    {
        /// <summary>
        /// Gets or sets FileStream
        /// </summary>
        public string FileStream { get; set; }

        /// <summary>
        /// Gets or sets Foldername in path
        /// </summary>
        public string Foldername { get; set; }

        /// <summary>
        /// Gets or sets FileName in FilePath
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Gets or sets Status of Upload File
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets FilePath
        /// </summary>
        public string FilePath { get; set; }
    }
}
