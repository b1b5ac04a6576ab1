using System;

namespace DrameLix.File;

/// <summary>
/// A failed file operation of an IFileManager: what went wrong, grouped by FileHandlerExceptionType, and the
/// file it concerned.
/// </summary>
public class FileHandlerException : Exception
{
    public FileHandlerException(string message, Exception? innerException, FileHandlerExceptionType type, string filePath)
        : base(message, innerException)
    {
        Type = type;
        FilePath = filePath;
    }

    public FileHandlerExceptionType Type { get; }

    public string FilePath { get; }
}
