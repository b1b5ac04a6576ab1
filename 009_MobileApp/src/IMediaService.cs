/*
 * Declares one method that takes image bytes and returns resized image bytes.
 */
namespace MobileApp
{
    public interface IMediaService
    {
        byte[] ResizeImage(byte[] imageData);
    }
}
