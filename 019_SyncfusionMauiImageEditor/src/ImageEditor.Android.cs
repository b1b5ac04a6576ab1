/*
 * Turns an Android bitmap merged with a view's annotations into an encoded image stream, and saves
 * such streams either to the MediaStore or to a plain file path. GetMergedStream encodes JPEG or
 * PNG through Bitmap.Compress and writes 24-bit BMP by hand. SaveImage first settles a name and a
 * target, possibly through a save picker or a pre-created MediaStore entry. It then lets the
 * editor's ImageSaving handler change or cancel the save, and re-encodes when the handler sets a
 * compression quality. GetCroppedImageStream renders the view's annotation bitmap, crops it into a
 * blank bitmap of the same size and returns PNG data.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Provider;
using AndroidX.AppCompat.Widget;
using Java.IO;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Core.Internals;
using Environment = Android.OS.Environment;
using Path = System.IO.Path;
using Size = Microsoft.Maui.Graphics.Size;
using Stream = System.IO.Stream;

namespace Syncfusion.Maui.ImageEditor
{
    internal static class NativeHelper
    {
        /// <summary>
        /// Merges the bitmap with the view's annotations and encodes the result; returns
        /// Stream.Null when no config or merged bitmap is available, or for a file type other than
        /// None, Jpeg, Png or Bmp.
        /// </summary>
        internal static Stream GetMergedStream(Bitmap? bitmap, View? view, ImageFileType fileType, Size? size, float quality = -1)
        {
            var config = bitmap?.GetConfig() ?? Bitmap.Config.Argb8888;

            if (config is null)
            {
                return Stream.Null;
            }

            Bitmap? mergedBitmap = ImageEditorHelper.GetMergedBitmap(bitmap, view, size, config);

            if (mergedBitmap is not null)
            {
                // None is encoded as PNG; only Jpeg picks the JPEG format.
                if (fileType == ImageFileType.None || fileType == ImageFileType.Jpeg || fileType == ImageFileType.Png)
                {
                    Bitmap.CompressFormat format = fileType == ImageFileType.Jpeg
                        ? Bitmap.CompressFormat.Jpeg!
                        : Bitmap.CompressFormat.Png!;
                    if (format is not null)
                    {
                        MemoryStream stream = new MemoryStream();
                        // Quality in 0..1 maps to Compress's 0..100 scale, so 0.8 becomes 80; any
                        // other value, including the default -1, encodes at 100.
                        if (quality >= 0 && quality <= 1)
                        {
                            _ = mergedBitmap.Compress(format, (int)(quality * 100), stream);
                        }
                        else
                        {
                            _ = mergedBitmap.Compress(format, 100, stream);
                        }

                        // The stream is rewound so callers read the encoded data from its start.
                        stream.Position = 0;
                        return stream;
                    }
                }
                else if (fileType == ImageFileType.Bmp)
                {
                    MemoryStream stream = new MemoryStream();
                    int width = mergedBitmap.Width;
                    int height = mergedBitmap.Height;
                    int bytesPerPixel = 3;
                    int paddingSize = 0;
                    int imageSize = 0;

                    // BMP rows must be a multiple of 4 bytes: width 5 gives rowSize 15 and padding
                    // 1 (16 bytes per row), while width 4 gives 12 and padding 0.
                    int rowSize = width * bytesPerPixel;
                    paddingSize = (4 - (rowSize % 4)) % 4;
                    int totalRowSize = (rowSize + paddingSize) * height;
                    // 54 is the 14-byte file header plus the 40-byte BITMAPINFOHEADER, so the file
                    // size is header plus padded pixel rows.
                    imageSize = 54 + totalRowSize;

                    byte[] bmpFileHeader = new byte[54];
                    bmpFileHeader[0] = (byte)'B';
                    bmpFileHeader[1] = (byte)'M';
                    // Multi-byte header fields are stored little-endian, lowest byte first; unset
                    // bytes stay zero, which leaves compression as uncompressed RGB.
                    bmpFileHeader[2] = (byte)(imageSize & 0xFF);
                    bmpFileHeader[3] = (byte)((imageSize >> 8) & 0xFF);
                    bmpFileHeader[4] = (byte)((imageSize >> 16) & 0xFF);
                    bmpFileHeader[5] = (byte)((imageSize >> 24) & 0xFF);
                    // Offset 10 holds where pixel data starts, directly after the 54-byte header.
                    bmpFileHeader[10] = 54;

                    // Offset 14 holds the info header size, 40.
                    bmpFileHeader[14] = 40;

                    bmpFileHeader[18] = (byte)(width & 0xFF);
                    bmpFileHeader[19] = (byte)((width >> 8) & 0xFF);
                    bmpFileHeader[20] = (byte)((width >> 16) & 0xFF);
                    bmpFileHeader[21] = (byte)((width >> 24) & 0xFF);
                    // A positive height marks a bottom-up BMP, which is why rows are written from
                    // the last row upward.
                    bmpFileHeader[22] = (byte)(height & 0xFF);
                    bmpFileHeader[23] = (byte)((height >> 8) & 0xFF);
                    bmpFileHeader[24] = (byte)((height >> 16) & 0xFF);
                    bmpFileHeader[25] = (byte)((height >> 24) & 0xFF);

                    // Offset 26 is the colour plane count, which must be 1; offset 28 is bits per
                    // pixel, 8 × 3 = 24.
                    bmpFileHeader[26] = (byte)1;

                    bmpFileHeader[28] = (byte)(8 * bytesPerPixel & 0xFF);

                    stream.Write(bmpFileHeader, 0, 54);

                    for (int y = height - 1; y >= 0; y--)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            // GetPixel returns packed ARGB; alpha is dropped and the channels are
                            // written in BMP's blue, green, red order.
                            int pixel = mergedBitmap.GetPixel(x, y);
                            byte blue = (byte)(pixel & 0xFF);
                            byte green = (byte)((pixel >> 8) & 0xFF);
                            byte red = (byte)((pixel >> 16) & 0xFF);
                            stream.WriteByte(blue);
                            stream.WriteByte(green);
                            stream.WriteByte(red);
                        }

                        for (int i = 0; i < paddingSize; i++)
                        {
                            stream.WriteByte(0);
                        }
                    }

                    stream.Flush();
                    stream.Position = 0;
                    return stream;
                }
            }

            // Reached when no merged bitmap was produced or the file type is not one of the
            // handled formats.
            return Stream.Null;
        }

        internal static async Task SaveImage(System.IO.Stream imageStream, Bitmap? bitMapStream, View? layoutView, IImageEditor imageEditorInfo, ImageFileType imageFileType, string? filePath, string? fileName, Size? requiredSize)
        {
            // Nothing is saved, and no event is raised, for a missing or empty stream.
            if (imageStream == null || imageStream == Stream.Null)
            {
                return;
            }

            // The default name is "EditedImage_" plus the UTC time in yyyyMMdd_HHmmss form.
            var currentTime = DateTime.UtcNow.ToString("yyyyMMdd_HHmmss");
            fileName = string.IsNullOrEmpty(fileName) ? "EditedImage_" + currentTime : fileName;
            Android.Net.Uri? uri = null;

            string imageExtension = ImageHelper.GetImageExtension(imageFileType);

            // The current activity supplies the ContentResolver and hosts the save picker.
            var activity = await Platform.WaitForActivityAsync();
            ContentResolver? contentResolver = activity.ContentResolver;

            if (filePath is null)
            {
                // The picker is used only when no path was given and RaiseSavePickerOpening
                // returns false; if the picker yields no URI, the save stops here.
                if (!imageEditorInfo.RaiseSavePickerOpening())
                {
                    uri = await SaveImageService.Instance.GetImageUriAsync(fileName, "image/" + imageExtension, activity);

                    if (uri is not null)
                    {
                        // The display name chosen in the picker is read back and its extension
                        // removed, so FileName stays extension-free like the default.
                        string[] projection = { MediaStore.MediaColumns.DisplayName };
                        ICursor? cursor = contentResolver?.Query(uri, projection, null, null, null);
                        int? pathIndex = cursor?.GetColumnIndex(MediaStore.MediaColumns.DisplayName);
                        if (cursor is not null && cursor.MoveToFirst() && pathIndex >= 0)
                        {
                            fileName = cursor.GetString((int)pathIndex);

                            if (fileName is not null)
                            {
                                fileName = Path.GetFileNameWithoutExtension(fileName);
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // Falls back again in case the picker lookup produced an empty name.
            fileName = string.IsNullOrEmpty(fileName) ? "EditedImage_" + currentTime : fileName;

            if (filePath is null)
            {
                // Without a picker URI, a MediaStore entry is inserted now, so the ImageSaving
                // handler sees its path.
                uri ??= GetImageURIPath(imageFileType, fileName, contentResolver);
                filePath = uri?.Path ?? string.Empty;
            }

            ImageSavingEventArgs savingEventArgs = new ImageSavingEventArgs
            {
                ImageStream = imageStream,
                FileType = imageFileType,
                FileName = fileName,
                FilePath = filePath!
            };

            // The handler may cancel or rewrite the path, name, type or quality; the returned args
            // drive the rest of the save.
            savingEventArgs = imageEditorInfo.RaiseImageSaving(savingEventArgs);
            if (savingEventArgs.Cancel || string.IsNullOrEmpty(savingEventArgs.FilePath))
            {
                // A MediaStore entry created above would otherwise remain without image data, so
                // it is removed on cancel.
                if (uri is not null)
                {
                    contentResolver?.Delete(uri, null, null);
                }

                return;
            }

            // Only a handler-supplied quality in 0..1 triggers re-encoding from the bitmap;
            // otherwise the incoming stream is written as is.
            if (savingEventArgs.CompressionQuality >= 0 && savingEventArgs.CompressionQuality <= 1)
            {
                imageStream = NativeHelper.GetMergedStream(bitMapStream, layoutView, imageFileType, requiredSize, savingEventArgs.CompressionQuality);
            }

            imageExtension = ImageHelper.GetImageExtension(imageFileType);

            // && binds tighter than ||: the file-system branch runs when there is no URI but a
            // path exists, or when the handler changed the path.
            if (uri is null && !string.IsNullOrEmpty(savingEventArgs.FilePath) || savingEventArgs.FilePath != filePath)
            {
                if (uri is not null)
                {
                    // The pre-created MediaStore entry is dropped because the image goes to the
                    // file path instead.
                    contentResolver?.Delete(uri, null, null);
                }

                // File System to save the edited image
                Java.IO.File file = new Java.IO.File(savingEventArgs.FilePath);

                if (!file.Exists())
                {
                    // The target path is treated as a directory and created if absent; the file
                    // inside it is FileName plus the extension.
                    file.Mkdirs();
                }

                Java.IO.File convertedFile = new Java.IO.File(savingEventArgs.FilePath, savingEventArgs.FileName + "." + imageExtension);
                convertedFile.CreateNewFile();

                if (convertedFile.Exists())
                {
                    filePath = convertedFile.AbsolutePath;
                    using FileStream fileStream = System.IO.File.OpenWrite(convertedFile.AbsolutePath);
                    await imageStream.CopyToAsync(fileStream);
                }
            }
            else
            {
                // Android API Integration to save the edited image
                if (savingEventArgs.FileType != imageFileType || savingEventArgs.FileName != fileName)
                {
                    // A changed type or name needs a new MediaStore entry carrying the new display
                    // name and MIME type.
                    uri = GetImageURIPath(savingEventArgs.FileType, savingEventArgs.FileName, contentResolver);
                }

                if (uri is not null && contentResolver is not null)
                {
                    filePath = uri.Path;
                    using MemoryStream imageMemoryStream = new MemoryStream();
                    using Stream? stream = contentResolver.OpenOutputStream(uri!);
                    await imageStream.CopyToAsync(imageMemoryStream);
                    // The image is buffered in memory first, then written to the content URI's
                    // output stream in one call.
                    stream?.Write(imageMemoryStream.ToArray(), 0, (int)imageMemoryStream.Length);
                }
            }

            // When no URI or file path was set above, the path is rebuilt from the handler's
            // directory, name and extension.
            if (filePath is null)
            {
                filePath = Path.GetFullPath(Path.Combine(savingEventArgs.FilePath, savingEventArgs.FileName + "." + imageExtension));
            }

            ImageHelper.RaiseImageSavedEvent(filePath, imageEditorInfo);
        }

        internal static Stream GetCroppedImageStream(View? view, Microsoft.Maui.Graphics.Rect rect, Size size, string aspectRatio, string shape)
        {
            Bitmap? bitmap;
            var config = Bitmap.Config.Argb8888;
            if (view is null || config is null)
            {
                return Stream.Null;
            }

            bitmap = ImageEditorHelper.GetAnnotationBitmap(null, view, null, config);

            if (bitmap is null)
            {
                return Stream.Null;
            }

            Bitmap? outputBitmap = CreateEmptyBitmap(bitmap, config);
            Bitmap? croppedBitmap = ImageEditorHelper.GetCroppedBitmap(rect, size, aspectRatio, bitmap, outputBitmap);

            if (croppedBitmap is null)
            {
                return Stream.Null;
            }

            var compressFormat = Bitmap.CompressFormat.Png;

            if (compressFormat is not null)
            {
                MemoryStream stream = new MemoryStream();
                croppedBitmap.Compress(compressFormat, 100, stream);
                stream.Seek(0, SeekOrigin.Begin);
                return stream;
            }

            return Stream.Null;
        }

        internal static void SetEditorBackground(Microsoft.Maui.Graphics.Color color, AppCompatEditText? borderedEntry, double opacity)
        {
            // MAUI's colour goes through its hex form into an Android colour; its alpha is then
            // scaled by opacity, so alpha 255 with opacity 0.5 becomes 127.
            Color color1 = Color.ParseColor(color.ToHex());
            if (color != Microsoft.Maui.Graphics.Colors.Transparent)
            {
                color1.A = (byte)(color1.A * opacity);
                borderedEntry.SetBackgroundColor(color1);
            }
            else
            {
                borderedEntry.SetBackgroundColor(Color.Transparent);
            }
        }

        private static Android.Net.Uri? GetImageURIPath(ImageFileType imageFileType, string fileName, ContentResolver? contentResolver)
        {
            string imageExtension = ImageHelper.GetImageExtension(imageFileType);
            Android.Net.Uri? collection = MediaStore.Images.Media.ExternalContentUri;

            if (collection is null || contentResolver is null)
            {
                return null;
            }

            ContentValues contentValues = new ContentValues();
            contentValues.Put(MediaStore.IMediaColumns.DisplayName, fileName + "." + imageExtension);
            contentValues.Put(MediaStore.IMediaColumns.MimeType, "image/" + imageExtension);

            // RelativePath exists only from API 29, where it places the image under the Pictures
            // directory.
            if (OperatingSystem.IsAndroidVersionAtLeast(29))
            {
                contentValues.Put(MediaStore.IMediaColumns.RelativePath, Environment.DirectoryPictures);
            }

            Android.Net.Uri? imageContentUri = contentResolver.Insert(collection, contentValues);
            return imageContentUri;
        }

        private static Bitmap? CreateEmptyBitmap(Bitmap? source = null, Bitmap.Config? config = null)
        {
            if (source is null || config is null)
            {
                return null;
            }

            Bitmap? bitmap = Bitmap.CreateBitmap(source.Width, source.Height, config);

            if (bitmap is not null)
            {
                bitmap.Density = source.Density;
            }

            return bitmap;
        }
    }
}
