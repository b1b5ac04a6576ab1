/*
 * Declares file operations: checking a named file, opening one, saving a memory stream with a
 * content type, reading a path as bytes and a parameterless delete.
 */
using System.IO;

namespace MobileApp
{
    public interface IFile
    {
        bool CheckFileAsync(string filename);
        void OpenFileAsync(string filename);
        void SaveFileAsync(string filename, string contentType, MemoryStream s);
        byte[] ReadFileStream(string path);
        void DeleteFileAsync();
    }
}
