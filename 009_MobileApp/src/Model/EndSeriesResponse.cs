/*
 * Two flags and a user id; unset flags read false and UserId reads 0.
 */
namespace MobileApp.Model
{
    public class EndSeriesResponse
    {
        public bool IsEndorCancelSeries { get; set; }

        public bool IsInvoiceCanceled { get; set; }

        public int UserId { get; set; }
    }
}
