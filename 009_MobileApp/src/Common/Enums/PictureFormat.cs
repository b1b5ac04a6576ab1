/*
 * Picture formats with Jpeg as zero; the order is the reverse of ImageFormat, where Png is zero.
 */
namespace MobileApp.Common.Enums
{
    public enum PictureFormat
    {
        Jpeg = 0,
        Png = 1
    }
}
