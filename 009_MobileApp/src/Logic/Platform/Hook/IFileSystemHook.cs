namespace MobileApp.Logic.Platform.Hook
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for file system. This classes will be implemented for each device type.
    /// Allows to get common informations.
    /// </summary>
    public interface IFileSystemHook
    {
        /// <summary>
        /// Check and create folder if not exists
        /// </summary>
        /// <param name="path">Base path</param>
        /// <param name="folder">Subfolder from base path</param>
        /// <returns>The result of the folder creation</returns>
        bool CheckAndCreateFolder(string path, string folder);

        /// <summary>
        /// Check and create folder if not exists (async prefered way)
        /// </summary>
        /// <param name="path">Base path</param>
        /// <param name="folder">Subfolder from base path</param>
        /// <returns>The result of the folder creation</returns>
        Task<bool> CheckAndCreateFolderAsync(string path, string folder);

        /// <summary>
        /// Check if a file exist
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="fileName">File name</param>
        /// <returns>True if file exist else false</returns>
        bool Exists(string path, string fileName);

        /// <summary>
        /// Like Exists and DeleteFileAsync, this takes the folder and the file name separately, so
        /// do not join them beforehand. Await the task before reading the same file back, because
        /// the write finishes asynchronously.
        /// </summary>
        Task WriteTextAsync(string path, string fileName, string text);

        /// <summary>
        /// The array is passed by reference, so do not change its contents until the returned task
        /// completes.
        /// </summary>
        Task WriteBinaryAsync(string path, string fileName, byte[] content);

        /// <summary>
        /// The write reads the stream asynchronously, so await completion before disposing, seeking
        /// or reusing it.
        /// </summary>
        Task WriteStreamAsync(string path, string fileName, Stream stream);

        /// <summary>
        /// Takes the same path and name pair as WriteTextAsync, so one pair of values round-trips a
        /// file.
        /// </summary>
        Task<string> ReadTextAsync(string path, string fileName);

        Task<byte[]> ReadBinaryAsync(string path, string fileName);

        /// <summary>
        /// Reads from the asset folder named in CopyFromAssets, so it has no writing counterpart
        /// here.
        /// </summary>
        Task<string> ReadAssetsTextAsync(string path, string fileName);

        /// <summary>
        /// Get files without path into a specific path
        /// </summary>
        /// <param name="path">File path</param>
        /// <returns>List of file</returns>
        Task<IEnumerable<string>> GetFilesAsync(string path);

        /// <summary>
        /// Get sub folders without path into a specific path
        /// </summary>
        /// <param name="path">File path</param>
        /// <returns>List of sub folders</returns>
        Task<IEnumerable<string>> GetSubFoldersAsync(string path);

        /// <summary>
        /// Delete a file in a specific path
        /// </summary>
        /// <param name="path">Base path</param>
        /// <param name="fileName">File to remove</param>
        Task DeleteFileAsync(string path, string fileName);

        /// <summary>
        /// Delete folder and all content.
        /// </summary>
        /// <param name="path">Folder path</param>
        /// <param name="directoryName">Directory to delete</param>
        Task DeleteDirectoryAsync(string path, string directoryName);

        /// <summary>
        /// Rename a file in a specific path
        /// </summary>
        /// <param name="path">Base path</param>
        /// <param name="oldFileName">Old file name</param>
        /// <param name="newFileName">New file name</param>
        Task RenameFileAsync(string path, string oldFileName, string newFileName);

        /// <summary>
        /// Logs all files or directories in a specific path
        /// </summary>
        /// <param name="path">Path to root path</param>
        Task LogAllFiles(string path);

        /// <summary>
        /// Gets the local base folder for a type of folder (temp or persistent).
        /// </summary>
        /// <param name="path">The type of folder.</param>
        /// <returns>String of folder path</returns>
        string LocalBaseFolder(string path);

        /// <summary>
        /// Copies from assets a file to a specific destination
        /// </summary>
        /// <param name="fileName">Name of the file name in asset folder</param>
        /// <param name="destination">The full destination path</param>
        void CopyFromAssets(string fileName, string destination);
    }
}
