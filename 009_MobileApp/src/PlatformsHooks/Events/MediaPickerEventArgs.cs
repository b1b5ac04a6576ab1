namespace MobileApp.PlatformsHooks.Events;

/// <summary>
/// Used currently for Media Picker
/// </summary>
public class MediaPickerEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MediaPickerEventArgs"/> class.
    /// Payload content for a image taken with an native app.
    /// </summary>
    /// <param name="content">Byte Array with content</param>
    public MediaPickerEventArgs(byte[] content)
    {
        // The array is stored as given, not copied.
        this.PictureBytes = content;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MediaPickerEventArgs"/> class.
    /// Payload content for a image taken with an native app.
    /// </summary>
    /// <param name="contents">List of byte array with content</param>
    public MediaPickerEventArgs(IList<byte[]> contents)
    {
        // The list is stored as given. Entries may be null, for example when a picked picture
        // failed to compress.
        this.PicturesBytes = contents;
    }

    /// <summary>
    /// Gets the picture bytes.
    /// </summary>
    public byte[] PictureBytes { get; private set; }

    /// <summary>
    /// Gets the pictures bytes.
    /// </summary>
    public IList<byte[]> PicturesBytes { get; private set; }

    /// <summary>
    /// Gets or sets the rotation.
    /// </summary>
    public int Rotation { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether show picture.
    /// </summary>
    public bool ShowPicture { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether cancel.
    /// </summary>
    public bool Cancel { get; set; }
}
