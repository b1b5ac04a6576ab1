using Microsoft.Maui.Graphics;

namespace MobileApp.PlatformsHooks;

/// <summary>
/// Interface using the IServiceLocator system is for accessing platform specific code 
/// </summary>
public interface IImageHook
{
    /// <summary>
    /// The angle is in degrees; quality applies to lossy formats and defaults to 100.
    /// </summary>
    byte[] Rotate(byte[] imageContent, float degree, ImageFormat imageFormat, int quality = 100);

    /// <summary>
    /// Crops the rectangle starting at x, y with the given width and height.
    /// </summary>
    byte[] Crop(byte[] imageContent, int x, int y, int width, int height, ImageFormat imageFormat, int quality = 100);

    /// <summary>
    /// Resizes to the exact width and height given.
    /// </summary>
    byte[] Resize(byte[] imageContent, int width, int height, ImageFormat imageFormat, int quality = 100);

    /// <summary>
    /// Converts an image to JPEG.
    /// </summary>
    byte[] ToJpeg(byte[] imageContent, int quality = 100);

    byte[] ToPng(byte[] imageContent, int quality = 100);
}
