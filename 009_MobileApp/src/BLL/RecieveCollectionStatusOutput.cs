/*
 * Defines the reply flag and the request for reporting a collection's status.
 */
namespace MobileApp.BLL
{
    public class RecieveCollectionStatusOutput
    {
        public bool Success { get; set; }
    }

    public class RecieveCollectionStatusInput
    {
        public long UserId { get; set; }
        public long SaleId { get; set; }
        public bool Success { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Raw image bytes; defaults to null when not set.
        /// </summary>
        public byte[] Photo { get; set; }
        public bool IsOwner { get; set; }
    }
}
