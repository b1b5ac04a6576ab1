/*
 * Reports through a single flag whether a sale cancellation succeeded.
 */
namespace MobileApp.BLL
{
    public class CancelSaleOutput
    {
        public bool IsSuccessfull { get; set; }
    }
}
