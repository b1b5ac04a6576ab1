/*
 * Holds a user ID with active, deleted and invoice-canceled flags.
 */
namespace MobileApp.Model
{
    public class DraftResponse
    {
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsInvoiceCanceled { get; set; }
        public int UserId { get; set; }

    }
}
