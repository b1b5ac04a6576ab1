/*
 * One address entry. It holds a property reference, the house number or name both combined and
 * split, street, town, postcode, company and a match flag.
 */
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class AddressItem
    {
        public string PropertyReference { get; set; }

        public string HouseNoOrName { get; set; }

        public string HouseNo { get; set; }

        public string HouseName { get; set; }

        public string Street { get; set; }

        public string Town { get; set; }

        public string Postcode { get; set; }

        public Company Company { get; set; }

        public bool IsMatch { get; set; }
    }
}
