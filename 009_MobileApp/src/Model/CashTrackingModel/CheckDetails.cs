/*
 * Holds one check tied to a cash count by CashCountId, with its amount kept as a string.
 */
namespace MobileApp.Model.CashTrackingModel
{
    public class CheckDetails
    {
        public int CheckId { get; set; }
        public int CashCountId { get; set; }
        public string CheckNumber { get; set; }
        public string CheckAmount { get; set; }
    }
}
