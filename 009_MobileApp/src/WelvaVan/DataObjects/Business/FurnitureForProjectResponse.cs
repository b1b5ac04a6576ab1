/*
 * Reply carrying one project's furniture. It holds catalog items and project items as two separate
 * FurnitureContainer lists, plus the unit list, flags for free entries and for adding, and two
 * info labels.
 */
using WelvaVan.DataObjects.Business.Containers;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class FurnitureForProjectResponse : ResponseBase
    {
        /// <summary>
        /// The constructor sets all three lists to empty lists, so a newly built response never
        /// exposes them as null.
        /// </summary>
        public FurnitureForProjectResponse()
        {
            FurnituresInCatalog = new List<FurnitureContainer>();
            Furnitures = new List<FurnitureContainer>();
            Units = new List<UnitContainer>();
        }

        [DataMember]
        public int ProjectId { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public IList<FurnitureContainer> FurnituresInCatalog { get; set; }
        [DataMember]
        public IList<FurnitureContainer> Furnitures { get; set; }
        [DataMember]
        public bool FurnitureFreeAllowed { get; set; }
        [DataMember]
        public bool CanAdd { get; set; }
        [DataMember]
        public IList<UnitContainer> Units { get; set; }
        [DataMember]
        public string Info1Label { get; set; }
        [DataMember]
        public string Info2Label { get; set; }
    }
}
