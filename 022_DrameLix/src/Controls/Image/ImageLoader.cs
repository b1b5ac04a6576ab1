/*
 * Loads an image from private storage on first use and serves it as a MAUI ImageSource. The file
 * bytes are read once and cached. Each getter call builds a new source whose factory returns a new
 * MemoryStream over the cached bytes, so the image can be read more than once.
 */
using System;
using System.IO;
using System.Linq;
using QuaroNo.Extensions;
using DrameLix.File;
using DrameLix.Logging;
using DrameLix.Session;
using DrameLix.Util;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

namespace DrameLix.Controls.Image;

public class ImageLoader
{
    private readonly ILogHandler _logHandler;
    private readonly string _fileName;
    private readonly IFileManager _fileManager;
    private byte[] _fileContent;

    public ImageLoader(ILogHandler logHandler, IFileManager fileManager, string fileName)
    {
        _logHandler = logHandler;
        _fileManager = fileManager;
        _fileName = fileName;
    }

    public ImageSource ImageSource
    {
        get
        {
            return GetImageSource();
        }
    }

    private ImageSource GetImageSource()
    {
        try
        {
            // Load file image.
            if (_fileContent == null)
            {
                // A missing file leaves _fileContent null, so null is returned and the next access
                // tries to read the file again.
                LoadFileContent();
            }

            return _fileContent != null ? ImageSource.FromStream(() => new MemoryStream(_fileContent) { Position = 0 }) : null;
        }
        catch (Exception ex)
        {
            // Any read failure is logged and shows as no image.
            _logHandler.LogException(ex);
            return null;
        }
    }

    private void LoadFileContent()
    {
        if (!_fileManager.FileExistsPrivateStorage(_fileName))
        {
            return;
        }

        using (Stream stream = _fileManager.ReadFileFromPrivateStorage(_fileName))
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                _fileContent = memoryStream.ToArray();
            }
        }
    }
}
