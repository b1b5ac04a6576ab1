/*
 * Carries the user and sale IDs for a collection request, with a success flag and an error message
 * for the result.
 */
namespace MobileApp.BLL
{
    public class CreateCollectionModel
    {
        public long UserId { get; set; }
        public long SaleId { get; set; }
        public bool IsSuccessfull { get; set; }
        public string ErrorMessage { get; set; }
    }
}
