/*
 * Holds a postal address as organisation, two address lines, town and postcode.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    public class PostAddress
    {
        public string Organisation { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string Town { get; set; }
        public string Postcode { get; set; }
    }
}
