/*
 * Carries photo bytes with a target ID and an int position, with no file name, unlike
 * UploadImageInput.
 */
namespace MobileApp.BLL
{
    public class UploadPhotoInput
    {
        public byte[] Data { get; set; }
        public long Id { get; set; }
        public int Position { get; set; }
    }
}
