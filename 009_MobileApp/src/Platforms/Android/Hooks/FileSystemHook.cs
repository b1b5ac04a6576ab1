using System.Text;
using Android.App;
using Java.IO;
using MobileApp.Logic;
using MobileApp.PlatformsHooks;
using File = Java.IO.File;
using Path = System.IO.Path;

namespace MobileApp.Platforms.Android.Hooks;

/// <summary>
/// Hook to access file system.
/// </summary>
public class FileSystemHook : IFileSystemHook
{
    /// <summary>
    /// Check if direcory exists and create if not
    /// </summary>
    /// <param name="path">Base path</param>
    /// <param name="folder">Name of folder</param>
    /// <returns>Success of task</returns>
    public bool CheckAndCreateFolder(string path, string folder)
    {
        try
        {
            // Paths are relative to the personal documents folder; nested folders are created as
            // needed and failures are logged and rethrown.
            var path2 = Path.Combine(Path.Combine(GetDocsFolder(), path), folder);
            if (!Directory.Exists(path2))
            {
                Directory.CreateDirectory(path2);
            }

            return true;
        }
        catch (Exception ex)
        {
            Logger.LogInfo($"ERROR in CheckAndCreateFolderAsync: {path} {folder}");
            Logger.LogError(ex);
            throw;
        }
    }

    /// <summary>
    /// Check if direcory exists and create if not
    /// </summary>
    /// <param name="path">Base path</param>
    /// <param name="folder">Name of folder</param>
    /// <returns>Success of task</returns>
    public Task<bool> CheckAndCreateFolderAsync(string path, string folder) => Task.FromResult(CheckAndCreateFolder(path, folder));

    /// <summary>
    /// Check existing file.
    /// </summary>
    /// <param name="path">Folder path.</param>
    /// <param name="fileName">Filename.</param>
    /// <returns>True if the file exists, false if not.</returns>
    public bool Exists(string path, string fileName) => System.IO.File.Exists(GetFilePath(path, fileName));

    /// <summary>
    /// Save text to a file.
    /// </summary>
    /// <param name="path">Folder path.</param>
    /// <param name="fileName">Filename.</param>
    /// <param name="text">Saved text.</param>
    /// <returns></returns>
    public async Task WriteTextAsync(string path, string fileName, string text)
    {
        try
        {
            var path2 = GetFilePath(path, fileName);
            Logger.LogInfo($"FileSystemHook write text file {path2}");
            // CreateText overwrites any existing file.
            using var writer = System.IO.File.CreateText(path2);
            await writer.WriteAsync(text);
        }
        catch (Exception ex)
        {
            Logger.LogInfo($"ERROR in WriteTextAsync: {path} {fileName}");
            Logger.LogError(ex);
            throw;
        }
    }

    /// <summary>
    /// Save binary to a file.
    /// </summary>
    /// <param name="path">Folder path.</param>
    /// <param name="fileName">Filename.</param>
    /// <param name="content">Saved content.</param>
    /// <returns></returns>
    public async Task WriteBinaryAsync(string path, string fileName, byte[] content)
    {
        try
        {
            var path2 = GetFilePath(path, fileName);
            Logger.LogInfo($"FileSystemHook write binary file {path2}");
            using var fos = new FileOutputStream(path2);
            await fos.WriteAsync(content);
        }
        catch (Exception ex)
        {
            Logger.LogInfo($"ERROR in WriteBinaryAsync: {path} {fileName}");
            Logger.LogError(ex);
            throw;
        }
    }

    /// <summary>
    /// Save content of a stream to a file.
    /// </summary>
    /// <param name="path">Folder path.</param>
    /// <param name="fileName">Filename.</param>
    /// <param name="stream">Stream with content to write.</param>
    /// <returns></returns>
    public async Task WriteStreamAsync(string path, string fileName, Stream stream)
    {
        try
        {
            var buffer = new byte[1024];
            var bytesRead = 0;
            var path2 = GetFilePath(path, fileName);

            Logger.LogInfo($"FileSystemHook write stream file {path2}");

            using var fos = new FileOutputStream(path2);
            // Copies in 1024-byte chunks until the stream reports zero bytes read; the stream is
            // not rewound or closed here.
            while ((bytesRead = await stream.ReadAsync(buffer.AsMemory(0, buffer.Length))) != 0)
            {
                await fos.WriteAsync(buffer, 0, bytesRead);
            }
        }
        catch (Exception ex) 
        {
            Logger.LogInfo($"ERROR in WriteStreamAsync: {path} {fileName}");
            Logger.LogError(ex);
            throw;
        }
    }

    /// <summary>
    /// Read text file.
    /// </summary>
    /// <param name="path">Folder path.</param>
    /// <param name="fileName">Filename.</param>
    /// <returns>Read text.</returns>
    public async Task<string> ReadTextAsync(string path, string fileName)
    {
        var path2 = GetFilePath(path, fileName);
        try
        {
            var file = new File(path2);
            var text = new StringBuilder();
            
            // Each line is rejoined with CRLF, so the result always ends with a line break when
            // the file has content and original LF endings become CRLF.
            var br = new BufferedReader(new FileReader(file));
            string line;

            while ((line = await br.ReadLineAsync()) != null)
            {
                text.Append(line);
                text.Append("\r\n");
            }

            br.Close();

            return text.ToString();
        }
        catch (System.IO.IOException)
        {
            return string.Empty;
        }
        catch (Java.IO.IOException)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Read binary file.
    /// </summary>
    /// <param name="path">Folder path.</param>
    /// <param name="fileName">Filename.</param>
    /// <returns>Read content.</returns>
    public async Task<byte[]?> ReadBinaryAsync(string path, string fileName)
    {
        var path2 = GetFilePath(path, fileName);

        using (var file = new File(path2))
        {
            // The array is sized from the length before opening; reads fill it up to that length,
            // so it holds the file as it was at that moment.
            var length = file.Length();
            var bytes = new byte[length];

            try
            {
                
                // OpenOrCreate creates an empty file when none exists, and the zero length taken
                // above then yields an empty array instead of null.
                using (var fileStream = new FileStream(file.ToString(), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                using (var buf = new BufferedInputStream(fileStream))
                {
                    var offset = 0;
                    int read;
                    while (offset < bytes.Length && (read = await buf.ReadAsync(bytes, offset, bytes.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }
            }
            catch (Java.IO.FileNotFoundException)
            {
                return null;
            }
            catch (Java.IO.IOException)
            {
                return null;
            }
            return bytes;
        }
    }

    /// <summary>
    /// Read all files of a folder.
    /// </summary>
    /// <param name="path">Folderpath</param>
    /// <returns>Enumerable of filenames.</returns>
    public Task<IEnumerable<string>> GetFilesAsync(string path)
    {
        return Task.FromResult(Directory.EnumerateFiles(Path.Combine(GetDocsFolder(), path)).Select(filepath => Path.GetFileName(filepath)));
    }

    public Task<IEnumerable<string>> GetSubFoldersAsync(string path)
    {
        // Unlike GetFilesAsync, full directory paths are returned, not names.
        return Task.FromResult(Directory.EnumerateDirectories(Path.Combine(GetDocsFolder(), path)).Select(directory => directory));
    }

    /// <summary>
    /// Delete a file.
    /// </summary>
    /// <param name="path">Folder path.</param>
    /// <param name="fileName">Filename.</param>
    /// <returns></returns>
    public Task DeleteFileAsync(string path, string fileName)
    {
        try
        {
            Logger.LogInfo($"FileSystemHook delete file {path}{fileName}");
            System.IO.File.Delete(GetFilePath(path, fileName));
            return Task.FromResult(true);
        }
        catch (Exception ex)
        {
            Logger.LogInfo($"ERROR in DeleteFileAsync: {path} {fileName}");
            Logger.LogError(ex);
            throw;
        }
    }

    public Task DeleteDirectoryAsync(string path, string directoryName)
    {
        // Directory.Delete without recursion fails on a non-empty folder.
        Directory.Delete(GetFilePath(path, directoryName));
        return Task.FromResult(true);
    }

    /// <summary>
    /// Renames a file.
    /// </summary>
    /// <param name="path">Folder path.</param>
    /// <param name="oldFileName">Old file name.</param>
    /// <param name="newFileName">New file name.</param>
    /// <returns></returns>
    public Task RenameFileAsync(string path, string oldFileName, string newFileName)
    {
        try
        {
            var path2 = GetFilePath(path, oldFileName);
            var path3 = GetFilePath(path, newFileName);
            Logger.LogInfo($"FileSystemHook rename {path2} to {path3}");
            // The target is deleted first because File.Move fails when the destination exists.
            if (System.IO.File.Exists(path3))
            {
                System.IO.File.Delete(path3);
            }

            System.IO.File.Move(path2, path3);
            return Task.FromResult(true);
        }
        catch (Exception ex) 
        {
            Logger.LogInfo($"ERROR in RenameFileAsync: {path} {oldFileName} {newFileName}");
            Logger.LogError(ex);
            throw;
        }
    }

    /// <summary>
    /// Logs all files of a given directory
    /// </summary>
    /// <param name="path">Folder path.</param>
    public Task LogAllFiles(string path)
    {
        try
        {
            StringBuilder sb = new StringBuilder().Append("\r\n");
            LogAllFiles(sb, new File(Path.Combine(GetDocsFolder(), path)));
            sb.Append("\r\n");
            Logger.LogInfo(sb.ToString());
            return Task.FromResult(true);
        }
        catch (Exception ex) 
        {
            Logger.LogInfo($"ERROR in LogAllFiles: {path}");
            Logger.LogError(ex);
            throw;
        }
    }

    /// <summary>
    /// Recurses depth-first, listing a folder's path with a trailing separator before its contents;
    /// unreadable folders give a null list and are skipped.
    /// </summary>
    private static void LogAllFiles(StringBuilder sb, File parentDir)
    {
        if (parentDir == null)
        {
            return;
        }

        var files = parentDir.ListFiles();
        if (files == null)
        {
            return;
        }

        foreach (var item in files)
        {
            if (item.IsDirectory)
            {
                sb.Append($"{parentDir.Path + File.Separator + item.Name + File.Separator}").Append("\r\n");
                LogAllFiles(sb, item);
            }
            else
            {
                sb.Append($"{parentDir.Path + File.Separator + item.Name}").Append("\r\n");
            }
        }
    }

    public string LocalBaseFolder(string path) => Path.Combine(GetDocsFolder(), path);
    private static string GetDocsFolder() => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    private static string GetAssetsFolder() => Path.Combine(Environment.CurrentDirectory, "assets");

    /// <summary>
    /// Get document file path for file.
    /// </summary>
    /// <param name="path">Folder path.</param>
    /// <param name="fileName">Filename.</param>
    /// <returns>file path for file</returns>
    private static string GetFilePath(string path, string fileName) => Path.Combine(Path.Combine(GetDocsFolder(), path), fileName);

    /// <summary>
    /// Get assets file path for file.
    /// </summary>
    /// <param name="path">Folder path.</param>
    /// <param name="fileName">Filename.</param>
    /// <returns>file path for file</returns>
    private static string GetFilePathAssets(string path, string fileName) => Path.Combine(Path.Combine(GetAssetsFolder(), path), fileName);

    /// <summary>
    /// Copy a file from assets folder to given path.
    /// </summary>
    /// <param name="fileName">Filename.</param>
    /// <param name="destination">File destination path.</param>
    public void CopyFromAssets(string fileName, string destination)
    {
        try
        {
            // Reads from the packaged asset store, not GetAssetsFolder; the destination is
            // relative to the documents folder and overwritten.
            using var io = new BinaryReader(Application.Context.Assets!.Open(fileName));
            using BinaryWriter writer = new BinaryWriter(new System.IO.FileStream(System.IO.Path.Combine(GetDocsFolder(), destination), FileMode.Create));

            byte[] buffer = new byte[2048];
            int length = 0;

            while ((length = io.Read(buffer, 0, buffer.Length)) > 0)
            {
                writer.Write(buffer, 0, length);
            }
        }
        catch (Exception exp) 
        {
            Logger.LogDebug($"FileSystemHook.CopyFromAssets: {exp.Message}");
        }
    }

    public async Task<string> ReadAssetsTextAsync(string path, string fileName)
    {
        // The asset stream is closed through the reader's disposal.
        var file = Application.Context.Assets.Open(Path.Combine(path, fileName));
        using (var reader = new System.IO.StreamReader(file))
        {
            return await reader.ReadToEndAsync();
        }
    }
}
