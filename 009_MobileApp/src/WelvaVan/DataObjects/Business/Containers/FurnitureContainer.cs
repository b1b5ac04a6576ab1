/*
 * Carries one furniture entry for transport: nullable ids, name, search and scan texts, unit,
 * creator, an optional date, quantity, free info texts and edit flags. FurnitureDateText is the
 * only member computed on read and, lacking a DataMember attribute, is not serialized.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class FurnitureContainer
    {
        [DataMember]
        public int? FurnitureId { get; set; }

        [DataMember]
        public int? FurnitureCatalogId { get; set; }

        [DataMember]
        public string FurnitureName { get; set; }

        [DataMember]
        public string SearchText { get; set; }

        [DataMember]
        public string FurnitureDescription { get; set; }

        [DataMember]
        public string ScanCode { get; set; }

        [DataMember]
        public string UnitText { get; set; }

        [DataMember]
        public string UserCreated { get; set; }

        [DataMember]
        public DateTime? FurnitureDate { get; set; }
        /// <summary>
        /// Formats the date as two-digit day and month and four-digit year joined by dots, so day 5
        /// of month 3 begins with 05.03.; with no date it returns an empty string instead of
        /// reading Value, which would throw.
        /// </summary>
        public string FurnitureDateText 
        {
            get 
            {
                if (FurnitureDate.HasValue)
                {
                    return FurnitureDate.Value.ToString("dd.MM.yyyy");
                }

                return string.Empty;
            }
        }

        [DataMember]
        public string FreeFurniture { get; set; }

        [DataMember]
        public decimal? Quantity { get; set; }

        [DataMember]
        public Boolean CanEditOrDelete { get; set; }

        [DataMember]
        public Boolean IsOwn { get; set; }

        [DataMember]
        public string FreeInfo1 { get; set; }

        [DataMember]
        public string FreeInfo2 { get; set; }
    }
}
