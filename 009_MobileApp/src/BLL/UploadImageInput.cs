/*
 * Carries image bytes, a file name, a target ID and a position for an image upload.
 */
namespace MobileApp.BLL
{
    public class UploadImageInput
    {
        public byte[] Data { get; set; }
        public string FileName { get; set; }
        public long Id { get; set; }
        public long Position { get; set; }
    }
}
