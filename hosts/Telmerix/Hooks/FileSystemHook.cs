/*
 * Maps every path the shared app logic hands over onto the portable data folder and does the file
 * and folder work there with System.IO. Where the interface expects tasks, the synchronous calls
 * are wrapped in tasks that are already completed. Every file path goes through LocalBaseFolder,
 * then FilePath adds the file name. PrepareFile also creates the parent folders, so a write never
 * fails for a missing folder. Reads give null and listings give an empty list when the target is
 * missing, so callers test for null instead of catching. Assets are read from their own folder and
 * are copied into the data folder only on request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;

namespace Telmerix.Hooks
{
    /// <summary>
    /// IFileSystemHook on a machine: paths are relative to the app's data folder (PortableStorage),
    /// assets are read from its assets folder.
    /// </summary>
    public class FileSystemHook : IFileSystemHook
    {
        public string LocalBaseFolder(string path)
        {
            // A null path maps to the data folder itself. Path.Combine keeps the last rooted part,
            // so a rooted path replaces the data folder.
            return Path.Combine(PortableStorage.DataDirectory, path ?? string.Empty);
        }

        /// <summary>
        /// Returns whether the folder already existed, not whether it was created. CreateDirectory
        /// also creates missing parents and does nothing for an existing folder. Example: a first
        /// call for ("cache", "img") creates data/cache/img and returns false; a second call
        /// returns true.
        /// </summary>
        public bool CheckAndCreateFolder(string path, string folder)
        {
            var full = Path.Combine(LocalBaseFolder(path), folder ?? string.Empty);
            bool existed = Directory.Exists(full);
            Directory.CreateDirectory(full);
            return existed;
        }

        /// <summary>
        /// Does the work synchronously before returning.
        /// </summary>
        public Task<bool> CheckAndCreateFolderAsync(string path, string folder)
        {
            return Task.FromResult(CheckAndCreateFolder(path, folder));
        }

        public bool Exists(string path, string fileName)
        {
            return File.Exists(FilePath(path, fileName));
        }

        public async Task WriteTextAsync(string path, string fileName, string text)
        {
            // A null text writes an empty file instead of failing; an existing file is
            // overwritten.
            await File.WriteAllTextAsync(PrepareFile(path, fileName), text ?? string.Empty);
        }

        public async Task WriteBinaryAsync(string path, string fileName, byte[] content)
        {
            await File.WriteAllBytesAsync(PrepareFile(path, fileName), content ?? new byte[0]);
        }

        public async Task WriteStreamAsync(string path, string fileName, Stream stream)
        {
            // The caller keeps ownership of stream: it is copied from its current position and is
            // not disposed here. File.Create truncates any existing file.
            using (var file = File.Create(PrepareFile(path, fileName)))
            {
                await stream.CopyToAsync(file);
            }
        }

        public async Task<string> ReadTextAsync(string path, string fileName)
        {
            // A missing file gives null, not an exception.
            return Exists(path, fileName) ? await File.ReadAllTextAsync(FilePath(path, fileName)) : null;
        }

        public async Task<byte[]> ReadBinaryAsync(string path, string fileName)
        {
            return Exists(path, fileName) ? await File.ReadAllBytesAsync(FilePath(path, fileName)) : null;
        }

        public async Task<string> ReadAssetsTextAsync(string path, string fileName)
        {
            // Reads under the assets folder, not the data folder; a missing asset gives null.
            var asset = Path.Combine(PortableStorage.AssetsDirectory, path ?? string.Empty, fileName);
            return File.Exists(asset) ? await File.ReadAllTextAsync(asset) : null;
        }

        public Task<IEnumerable<string>> GetFilesAsync(string path)
        {
            var folder = LocalBaseFolder(path);
            // Only bare names are returned, without their folder. ToList takes the listing now, so
            // later changes to the folder do not show in the result.
            IEnumerable<string> files = Directory.Exists(folder) ? Directory.GetFiles(folder).Select(Path.GetFileName).ToList() : new List<string>();
            return Task.FromResult(files);
        }

        public Task<IEnumerable<string>> GetSubFoldersAsync(string path)
        {
            var folder = LocalBaseFolder(path);
            IEnumerable<string> folders = Directory.Exists(folder) ? Directory.GetDirectories(folder).Select(Path.GetFileName).ToList() : new List<string>();
            return Task.FromResult(folders);
        }

        public Task DeleteFileAsync(string path, string fileName)
        {
            // Deleting a missing file does nothing.
            if (Exists(path, fileName))
            {
                File.Delete(FilePath(path, fileName));
            }

            return Task.CompletedTask;
        }

        public Task DeleteDirectoryAsync(string path, string directoryName)
        {
            var folder = Path.Combine(LocalBaseFolder(path), directoryName ?? string.Empty);
            if (Directory.Exists(folder))
            {
                // Deletes the folder together with everything in it; a missing folder does
                // nothing.
                Directory.Delete(folder, true);
            }

            return Task.CompletedTask;
        }

        public Task RenameFileAsync(string path, string oldFileName, string newFileName)
        {
            // The true flag overwrites a file already named newFileName. The old file must exist,
            // otherwise File.Move throws.
            File.Move(FilePath(path, oldFileName), FilePath(path, newFileName), true);
            return Task.CompletedTask;
        }

        public async Task LogAllFiles(string path)
        {
            foreach (var file in await GetFilesAsync(path))
            {
                // Logs the relative name (path joined with the file name), not the full disk path.
                Logger.LogInfo(Path.Combine(path ?? string.Empty, file));
            }
        }

        /// <summary>
        /// destination is a file path relative to the data folder, not a folder. The asset is
        /// copied onto exactly that name after its parent folders are created, and an existing file
        /// is overwritten. A missing asset is skipped without any report.
        /// </summary>
        public void CopyFromAssets(string fileName, string destination)
        {
            var asset = Path.Combine(PortableStorage.AssetsDirectory, fileName);
            if (File.Exists(asset))
            {
                var target = LocalBaseFolder(destination);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(asset, target, true);
            }
        }

        private string FilePath(string path, string fileName)
        {
            return Path.Combine(LocalBaseFolder(path), fileName);
        }

        /// <summary>
        /// Called before every write, so writing into a folder that does not exist yet still works.
        /// </summary>
        private string PrepareFile(string path, string fileName)
        {
            var file = FilePath(path, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            return file;
        }
    }
}
