/*
 * Address block of city, street and postal code, nested in the user-info model.
 */
namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Models
{
    public class ItsMeUserInfoAddressModel
    {
        public string City { get; set; }
        public string StreetAddress { get; set; }
        public string PostalCode { get; set; }
    }
}
