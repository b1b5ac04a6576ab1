/*
 * Names a file to download together with the requested pixel width and height.
 */
namespace MobileApp.Common.ApiContainer
{
    public class ImageDownloadRequest
    {
        public string FileName { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
