/*
 * Describes one office by combining contact details, opening days, staff and service names with an
 * office type, and derives remote status from that type.
 */
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.Contact.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Contact.Models
{
    public class OfficeInfoModel
    {
        public string HashedId { get; set; }

        public string ImageUrl { get; set; }

        public string Name { get; set; }

        public OfficeContactInfoModel ContactInfo { get; set; }

        public OfficeOpeningDaysModel OpeningDays { get; set; }

        public List<OfficeStaffModel> Staff { get; set; }

        public List<string> AvailableServices { get; set; }

        public OfficeType OfficeType { get; set; }

        /// <summary>
        /// Recomputed on every read, so it is true only while OfficeType equals RemoteOffice and
        /// follows any later change to OfficeType.
        /// </summary>
        public bool IsRemoteOffice => OfficeType == OfficeType.RemoteOffice;
    }
}
