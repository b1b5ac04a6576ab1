/*
 * Turns a file in the app's private storage into an image source that copies the whole file into
 * memory when the image is loaded. It yields null when the file is absent or setting up the source
 * throws.
 */
using Microsoft.Extensions.Logging;

using DrameLix.File;
using DrameLix.Logging;

namespace MobileApp.Shared.Loaders;

public class ImageLoaderGalvelio(ILogHandler logHandler, IFileManager fileManager, string fileName)
{
    private readonly ILogHandler _logHandler = logHandler;
    private readonly IFileManager _fileManager = fileManager;
    private readonly string _fileName = fileName;

    /// <summary>
    /// Evaluated on every access, so each read checks the file again and builds a new image source.
    /// </summary>
    public ImageSource ImageSource => GetImageSource();

    private ImageSource GetImageSource()
    {
        try
        {
            if (!_fileManager.FileExistsPrivateStorage(_fileName))
            {
                return null!;
            }

            ImageSource stream = ImageSource.FromStream(async cancellationToken =>
            {
                using Stream fileStream = _fileManager.ReadFileFromPrivateStorage(_fileName);
                MemoryStream targetStream = new();
                await fileStream.CopyToAsync(targetStream);
                fileStream.Close();

                // Rewind the copy so the consumer reads from the first byte, not from the end
                // where copying left it.
                targetStream.Position = 0;
                return targetStream;
            });

            return stream;
        }
        catch (Exception exception)
        {
            _logHandler.LogException(exception);
        }

        // Reached only after an exception has been logged.
        return null!;
    }
}
