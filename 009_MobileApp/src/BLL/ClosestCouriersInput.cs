/*
 * Describes a location by city, suburb and postal code for a courier lookup.
 */
namespace MobileApp.BLL
{
    public class ClosestCouriersInput
    {
        public string City { get; set; }
        public string Suburb { get; set; }
        public string PostalCode { get; set; }
    }
}
