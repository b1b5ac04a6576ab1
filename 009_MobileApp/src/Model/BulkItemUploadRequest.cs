/*
 * Identifies a bulk item upload by a long merchant id and an int location number.
 */
namespace MobileApp.Model
{
    public class BulkItemUploadRequest
    {     
        public long MerchantID { get; set; }
        public int LocationNumber { get; set; }
    }
}
