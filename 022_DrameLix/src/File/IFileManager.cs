/*
 * Declares private-storage file operations and the error kinds file handling reports.
 * BiometricManagerUtils uses it to store, read and delete its XML pincode and key files.
 */
namespace DrameLix.File;

public enum FileHandlerExceptionType
{
    Unknown,
    AssetDoesNotExist,
    CouldNotReadFileFromAssets,
    FileDoesNotExist,
    CouldNotReadFileFromStorage,
    CouldNotStoreFileIntoStorage,
    CouldNotDeleteFileFromStorage,
    OverwriteFileInStorageNotAllowed,
    CouldNotLaunchFile,
    CouldNotRename,
    DiskSpaceFull
}

public interface IFileManager
{
    Stream ReadFileFromPrivateStorage(string fileName);
    /// <summary>
    /// overwriteIfExists decides whether an existing file of the same name may be replaced.
    /// </summary>
    void StoreFileIntoPrivateStorage(Stream fileStream, string fileName, bool overwriteIfExists);
    void DeleteFileFromPrivateStorage(string fileName);
    bool FileExistsPrivateStorage(string fileName);
    List<string> GetFilesInPrivateStorage();
    List<string> GetFilesInPrivateStorage(GetFileFilter filter);
    void RenameFileFromPrivateStorage(string oldName, string newName);
    /// <summary>
    /// Writes the stream to a file and opens it. With throwException false, failure is presumably
    /// reported through the returned boolean.
    /// </summary>
    Task<bool> OpenFileFromStream(Stream fileStream, string fileName, bool overwriteIfExists, bool throwException = true);
}
