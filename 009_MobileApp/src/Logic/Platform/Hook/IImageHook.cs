/*
 * Image operations on encoded byte arrays: rotate, crop, resize and conversion to JPEG or PNG,
 * each returning bytes. Quality defaults to 100. ImageFormat has Png as zero, unlike
 * PictureFormat, so its values do not match those of that enum.
 */
namespace MobileApp.Logic.Platform.Hook
{
    public enum ImageFormat
    {
        Png,
        Jpeg,
    }

    public interface IImageHook
    {
        byte[] Rotate(
            byte[] imageContent, float degree, ImageFormat imageFormat, int quality = 100);

        byte[] Crop(
            byte[] imageContent, int x, int y, int width, int height, ImageFormat imageFormat, int quality = 100);

        byte[] Resize(
            byte[] imageContent, int width, int height, ImageFormat imageFormat, int quality = 100);

        byte[] ToJpeg(
            byte[] imageContent, int quality = 100);

        byte[] ToPng(
            byte[] imageContent, int quality = 100);
    }
}
