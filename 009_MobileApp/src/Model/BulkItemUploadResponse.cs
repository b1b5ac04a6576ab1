/*
 * Returns the bulk upload outcome as status and message text.
 */
namespace MobileApp.Model
{
    public class BulkItemUploadResponse
    {
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
