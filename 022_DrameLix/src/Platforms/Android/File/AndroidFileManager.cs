/*
 * Handles files in the app's private data directory and hands streams to the user through the
 * Android document picker. Reads, writes and deletes in private storage are serialized per full
 * path through lock objects from GetFileLock, and failures are wrapped in FileHandlerException
 * with a type naming the cause. Saving through the picker takes two steps. OpenFileFromStream
 * parks the stream under a random request code and starts a create-document activity.
 * HandleActivityResult, given the activity result for that code, writes the stream to the chosen
 * URI, opens it in a viewer and releases the parked stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using DrameLix.File;
using static Microsoft.Maui.ApplicationModel.Platform;


namespace DrameLix.Platforms.Android.File;

public class AndroidFileManager : IFileManager
{
    const string MIMETYPE_PDF = "application/pdf";

    /// <summary>
    /// Root of every private-storage path; file names passed to the public methods are combined
    /// with it.
    /// </summary>
    private readonly string _privateStoragePath;
    private readonly Random _random;

    /// <summary>
    /// Maps a full file path to the object locked while that file is read, written or deleted;
    /// entries are created on first request and kept.
    /// </summary>
    private readonly Dictionary<string, object> _fileLocker;
    /// <summary>
    /// Streams waiting for a picker result, keyed by the request code passed to
    /// StartActivityForResult.
    /// </summary>
    private readonly Dictionary<int, Stream> _fileStreams;
    private readonly int _rangeCreateFileStart;
    private readonly int _rangeCreateFileEnd;

    public AndroidFileManager()
    {
        _privateStoragePath = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
        _random = new Random(DateTime.Now.Millisecond);

        _fileLocker = new Dictionary<string, object>();
        _fileStreams = new Dictionary<int, Stream>();

        // Request codes run from 1000 to 1999; HandleActivityResult treats only codes in this
        // range as its own.
        _rangeCreateFileStart = Convert.ToInt32(Math.Pow(10, 3));
        _rangeCreateFileEnd = _rangeCreateFileStart + 999;
    }

    public Stream ReadFileFromPrivateStorage(string fileName)
    {
        var fileNameWithPath = Path.Combine(_privateStoragePath, fileName);

        // The existence check comes before the lock and outside the try, so a missing file is
        // reported as FileDoesNotExist, not as a read error.
        if (!System.IO.File.Exists(fileNameWithPath))
        {
            throw new FileHandlerException($"File '{fileNameWithPath}' does not exist.", null,
                FileHandlerExceptionType.FileDoesNotExist, fileNameWithPath);
        }

        try
        {
            lock (GetFileLock(fileNameWithPath))
            {
                using (var fileStream = new FileStream(fileNameWithPath, FileMode.Open))
                {
                    // The whole file is copied into memory and rewound, so the caller gets a
                    // separate stream and the file is closed before the lock is released.
                    MemoryStream memoryStream = new MemoryStream();
                    fileStream.CopyTo(memoryStream);
                    memoryStream.Position = 0;
                    fileStream.Close();

                    return memoryStream;
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure while opening or copying becomes CouldNotReadFileFromStorage, with the
            // original exception inside.
            throw new FileHandlerException($"File '{fileNameWithPath}' could not be read from private storage.", ex,
                FileHandlerExceptionType.CouldNotReadFileFromStorage, fileNameWithPath);
        }
    }

    public void StoreFileIntoPrivateStorage(Stream fileStream, string fileName, bool overwriteIfExists)
    {
        string filePath = Path.Combine(_privateStoragePath, fileName);
        StoreFileIntoStorage(fileStream, filePath, overwriteIfExists);
    }

    public void DeleteFileFromPrivateStorage(string fileName)
    {
        string filePath = Path.Combine(_privateStoragePath, fileName);

        // The existence check and the delete run under the same per-path lock, so a store to the
        // same path cannot run between them.
        lock (GetFileLock(filePath))
        {
            if (!System.IO.File.Exists(filePath))
            {
                throw new FileHandlerException($"File '{filePath}' does not exist.", null,
                    FileHandlerExceptionType.FileDoesNotExist, filePath);
            }

            try
            {
                System.IO.File.Delete(filePath);
            }
            catch (Exception ex)
            {
                throw new FileHandlerException($"File '{filePath}' could not be deleted.", ex,
                    FileHandlerExceptionType.CouldNotDeleteFileFromStorage, filePath);
            }
        }
    }

    public bool FileExistsPrivateStorage(string fileName)
    {
        string filePath = Path.Combine(_privateStoragePath, fileName);

        return System.IO.File.Exists(filePath);
    }

    public List<string> GetFilesInPrivateStorage()
    {
        // Only files directly in the directory are listed, by bare name, e.g. a file ".../a.txt"
        // appears as "a.txt".
        return Directory.GetFiles(_privateStoragePath)
            .Select(Path.GetFileName)
            .ToList();
    }

    public List<string> GetFilesInPrivateStorage(GetFileFilter filter)
    {
        // FileFilter filters the same bare names that the unfiltered overload returns.
        return FileFilter.FilterFiles(GetFilesInPrivateStorage(), filter);
    }

    public void RenameFileFromPrivateStorage(string oldName, string newName)
    {
        var oldFilePath = Path.Combine(_privateStoragePath, oldName);
        var newFilePath = Path.Combine(_privateStoragePath, newName);

        if (!System.IO.File.Exists(oldFilePath))
        {
            throw new FileHandlerException($"File '{oldFilePath}' does not exist.", null,
                FileHandlerExceptionType.FileDoesNotExist, oldFilePath);
        }

        try
        {
            // File.Move throws if a file named newName already exists, and that case is reported
            // as CouldNotRename.
            System.IO.File.Move(oldFilePath, newFilePath);
        }
        catch (IOException ex)
        {
            // Disk-full is recognized only by the exception text containing "disk full" in any
            // letter case; every other IOException becomes CouldNotRename.
            if (ex.Message.ToLower().Contains("disk full"))
            {
                throw new FileHandlerException("Disk full", ex, FileHandlerExceptionType.DiskSpaceFull, oldFilePath);
            }

            throw new FileHandlerException($"File '{oldFilePath}' could not be renamed to +{newFilePath}.", ex,
                FileHandlerExceptionType.CouldNotRename, oldFilePath);
        }
        catch (Exception ex)
        {
            throw new FileHandlerException($"File '{oldFilePath}' could not be renamed to +{newFilePath}.", ex,
                FileHandlerExceptionType.CouldNotRename, oldFilePath);
        }
    }

    public Task<bool> OpenFileFromStream(Stream fileStream, string fileName, bool overwriteIfExists,
        bool throwException = true)
    {
        int fileId;

        do
        {
            // Random.Next excludes its upper bound, so codes come from 1000 to 1998, drawn again
            // while the drawn code is still pending.
            fileId = _random.Next(_rangeCreateFileStart, _rangeCreateFileEnd);
        } while (_fileStreams.ContainsKey(fileId));

        // The caller's stream stays open here until HandleActivityResult consumes or releases it.
        _fileStreams.Add(fileId, fileStream);

        CreateFileUsingIntent(fileName, fileId);

        // True only means the picker was requested; the file is written later, when the activity
        // result arrives.
        return Task.FromResult(true);
    }

    public async Task HandleActivityResult(int requestCode, Result resultCode, Intent intent)
    {
        // Results outside this instance's request-code range are left to other handlers; results
        // without a document URI only release the pending stream.
        if (requestCode >= _rangeCreateFileStart && requestCode <= _rangeCreateFileEnd)
        {
            try
            {
                if (resultCode == Result.Ok && intent?.Data is not null)
                {
                    // A result code with no parked stream ends in the exception below, and nothing
                    // is written.
                    if (!_fileStreams.ContainsKey(requestCode))
                    {
                        throw new Exception($"FileStream {requestCode} not found");
                    }

                    var fileStream = _fileStreams[requestCode];

                    // The chosen document is opened for writing ("w") through the content
                    // resolver, and a Java output stream writes to its descriptor.
                    var fileDescriptor = Microsoft.Maui.ApplicationModel.Platform.AppContext.ContentResolver?.OpenFileDescriptor(intent.Data, "w");
                    var outputStream = new Java.IO.FileOutputStream(fileDescriptor?.FileDescriptor!);

                    bool writeSucceeded;

                    try
                    {
                        // The whole stream is read into a byte array first; a MemoryStream is
                        // taken as it is, any other stream is rewound first.
                        byte[] byteArray = StreamToByteArray(fileStream);
                        await outputStream.WriteAsync(byteArray);
                        writeSucceeded = true;
                    }
                    catch
                    {
                        writeSucceeded = false;
                    }
                    finally
                    {
                        // Input, output and descriptor are closed whether or not the write worked,
                        // before any viewer starts.
                        fileStream.Close();
                        outputStream.Close();
                        fileDescriptor?.Close();
                    }

                    if (writeSucceeded)
                    {
                        try
                        {
                            // The viewer gets read permission on the new URI; NewTask is needed
                            // because it is started from the application context, not from an
                            // activity.
                            var newIntent = new Intent(Intent.ActionView, intent.Data);
                            newIntent.AddFlags(ActivityFlags.GrantReadUriPermission |
                                               ActivityFlags.NewTask);

                            Microsoft.Maui.ApplicationModel.Platform.AppContext.StartActivity(newIntent);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Runs for every result in the range, so after errors too a parked stream is
                // closed if still readable and then removed.
                if (_fileStreams.ContainsKey(requestCode))
                {
                    if (_fileStreams[requestCode].CanRead)
                        _fileStreams[requestCode].Close();

                    _fileStreams.Remove(requestCode);
                }
            }
        }
    }

    private void StoreFileIntoStorage(Stream fileStream, string filePath, bool overwriteIfExists)
    {
        lock (GetFileLock(filePath))
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new FileHandlerException("File could not be written into storage, filePath is not set.", null,
                    FileHandlerExceptionType.CouldNotStoreFileIntoStorage, filePath);
            }

            // When overwriting is allowed, an existing file is deleted first; otherwise the call
            // fails with OverwriteFileInStorageNotAllowed and the file stays as it is.
            if (System.IO.File.Exists(filePath))
            {
                if (overwriteIfExists)
                {
                    try
                    {
                        System.IO.File.Delete(filePath);
                    }
                    catch (Exception ex)
                    {
                        throw new FileHandlerException($"File '{filePath}' could not be deleted from storage (overwriteIfExists = true).", ex,
                            FileHandlerExceptionType.CouldNotDeleteFileFromStorage, filePath);
                    }
                }
                else
                {
                    throw new FileHandlerException($"File '{filePath}' already exists in storage, overwrite is not allowed (overwriteIfExists = false).", null,
                        FileHandlerExceptionType.OverwriteFileInStorageNotAllowed, filePath);
                }
            }

            try
            {
                // FileMode.Create writes from the source stream's current position; the source is
                // neither rewound nor closed here.
                using (Stream file = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    fileStream.CopyTo(file);
                    file.Flush();
                    file.Close();
                }
            }
            catch (IOException ex)
            {
                // Same disk-full detection as in RenameFileFromPrivateStorage; other write
                // failures become CouldNotStoreFileIntoStorage.
                if (ex.Message.ToLower().Contains("disk full"))
                {
                    throw new FileHandlerException("Disk full", ex, FileHandlerExceptionType.DiskSpaceFull, filePath);
                }

                throw new FileHandlerException($"File '{filePath}' could not be written into storage.", ex,
                    FileHandlerExceptionType.CouldNotStoreFileIntoStorage, filePath);
            }
            catch (Exception ex)
            {
                throw new FileHandlerException($"File '{filePath}' could not be written into storage.", ex,
                    FileHandlerExceptionType.CouldNotStoreFileIntoStorage, filePath);
            }
        }
    }

    private void CreateFileUsingIntent(string fileName, int id)
    {
        string mimeType = null;

        try
        {
            // The MIME type comes from the name's extension, e.g. "report.pdf" gives "pdf" and
            // then "application/pdf"; lookup errors are ignored.
            var fileExtension = MimeTypeMap.GetFileExtensionFromUrl(fileName);
            mimeType = MimeTypeMap.Singleton?.GetMimeTypeFromExtension(fileExtension ?? string.Empty);
        }
        catch
        {
        }

        if (string.IsNullOrEmpty(mimeType))
        {
            // Names with no extension, or with an extension of unknown MIME type, are offered to
            // the picker as PDF.
            mimeType = MIMETYPE_PDF;
        }

        Intent intent = new Intent(Intent.ActionCreateDocument);
        intent.AddCategory(Intent.CategoryOpenable);
        intent.SetType(mimeType);
        // ExtraTitle fills in the picker's suggested file name.
        intent.PutExtra(Intent.ExtraTitle, fileName);

        // The request code is the id from OpenFileFromStream; with no current activity no picker
        // opens and the stream stays parked.
        CurrentActivity?.StartActivityForResult(intent, id);
    }

    private object GetFileLock(string filePath)
    {
        // Locking the dictionary makes lookup and insert one step, so two callers asking for the
        // same path get the same lock object.
        lock (_fileLocker)
        {
            if (!_fileLocker.ContainsKey(filePath))
            {
                _fileLocker.Add(filePath, new object());
            }

            return _fileLocker[filePath];
        }
    }

    private static byte[] StreamToByteArray(Stream stream)
    {
        // A MemoryStream is converted with ToArray, which returns its whole contents regardless of
        // Position.
        MemoryStream memoryStream = stream as MemoryStream;

        if (memoryStream == null)
        {
            memoryStream = new MemoryStream();
            // Other streams must be seekable, because they are rewound to the start before
            // copying.
            stream.Position = 0;
            stream.CopyTo(memoryStream);
        }

        return memoryStream.ToArray();
    }
}
