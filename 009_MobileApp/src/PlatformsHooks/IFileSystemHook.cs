using MobileApp.Common.Models;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace MobileApp.PlatformsHooks;

/// <summary>
/// File access relative to a base path; most methods take a folder path and a file name separately.
/// </summary>
public interface IFileSystemHook
{
    /// <summary>
    /// Check if a folder exist and create it if necessary
    /// </summary>
    /// <param name="path">General path to folder</param>
    /// <param name="folder">Folder name</param>
    /// <returns>True if existing, False if not existing</returns>
    bool CheckAndCreateFolder(string path, string folder);

    /// <summary>
    /// Check if a folder exist and create it if necessary
    /// </summary>
    /// <param name="path">General path to folder</param>
    /// <param name="folder">Folder name</param>
    /// <returns>True if existing, False if not existing</returns>
    Task<bool> CheckAndCreateFolderAsync(string path, string folder);

    /// <summary>
    /// Check if file exists in a particular folder
    /// </summary>
    /// <param name="path">General path to folder</param>
    /// <param name="fileName">Name of the file</param>
    /// <returns>True if file exists, False otherwise</returns>
    bool Exists(string path, string fileName);


    /// <summary>
    /// Asynchronously writes text to the given location
    /// </summary>
    Task WriteTextAsync(string path, string fileName, string text);

    /// <summary>
    /// Asynchronously writes the content of a binary stream
    /// </summary>
    Task WriteBinaryAsync(string path, string fileName, byte[] content);

    /// <summary>
    /// Asynchronously writes the content of a file stream
    /// </summary>
    Task WriteStreamAsync(string path, string fileName, Stream stream);

    /// <summary>
    /// Asynchronously reads the contents of the given location
    /// </summary>
    /// <returns>The text.</returns>
    /// <param name="path">Path.</param>
    /// <param name="fileName">File name.</param>
    Task<string> ReadTextAsync(string path, string fileName);

    /// <summary>
    /// Asynchronously reads the content of a binary file
    /// </summary>
    /// <returns>The binary.</returns>
    /// <param name="path">Path.</param>
    /// <param name="fileName">File name.</param>
    Task<byte[]> ReadBinaryAsync(string path, string fileName);

    /// <summary>
    /// Asynchronously reads the contents of an included file resource
    /// </summary>
    /// <returns>The text.</returns>
    /// <param name="path">Path.</param>
    /// <param name="fileName">File name.</param>
    Task<string> ReadAssetsTextAsync(string path, string fileName);

    /// <summary>
    /// Get an enumerable of the all the files in a given folder
    /// </summary>
    Task<IEnumerable<string>> GetFilesAsync(string path);

    /// <summary>
    /// Get an enumerable of the direct sub folder in a given folder
    /// </summary>
    Task<IEnumerable<string>> GetSubFoldersAsync(string path);

    /// <summary>
    /// Deletes one file in a folder.
    /// </summary>
    Task DeleteFileAsync(string path, string fileName);

    /// <summary>
    /// Deletes a directory inside path.
    /// </summary>
    Task DeleteDirectoryAsync(string path, string directoryName);

    /// <summary>
    /// Change the name of the file by keeping the extension
    /// </summary>
    Task RenameFileAsync(string path, string oldFileName, string newFileName);

    /// <summary>
    /// Use to debug - write in the log a recursive list of all files
    /// </summary>
    Task LogAllFiles(string path);

    /// <summary>
    /// Maps a path to the platform's local base folder.
    /// </summary>
    string LocalBaseFolder(string path);

    /// <summary>
    /// Copies a bundled asset file to a destination.
    /// </summary>
    void CopyFromAssets(string fileName, string destination);
}
