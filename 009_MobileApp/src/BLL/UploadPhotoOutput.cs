/*
 * Reports whether a photo upload succeeded and the URL returned for it.
 */
namespace MobileApp.BLL
{
    public class UploadPhotoOutput
    {
        public bool IsSuccessFull { get; set; }
        public string Url { get; set; }
    }
}
