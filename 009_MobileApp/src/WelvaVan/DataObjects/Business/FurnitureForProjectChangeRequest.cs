/*
 * Request to change the furniture recorded on one project. It names the employee and the project
 * and carries an integer action code. Nullable references to an existing or catalog item sit
 * beside free-text item details, a unit kind and a quantity.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class FurnitureForProjectChangeRequest : RequestBase
    {
        [DataMember]
        public string EmployeeUser { get; set; }
        [DataMember]
        public int? EmployeeUserId { get; set; }
        [DataMember]
        public int ProjectId { get; set; }
        [DataMember]
        public int Action { get; set; }
        [DataMember]
        public int? FurnitureId { get; set; }
        [DataMember]
        public int? FurnitureCatalogId { get; set; }
        [DataMember]
        public DateTime? FurnitureDate { get; set; }
        [DataMember]
        public string FreeFurniture { get; set; }
        [DataMember]
        public string FreeFurnitureScanCode { get; set; }
        [DataMember]
        public int? FreeFurnitureUnitKind { get; set; }
        [DataMember]
        public decimal? Quantity { get; set; }
        [DataMember]
        public string FreeInfo1 { get; set; }
        [DataMember]
        public string FreeInfo2 { get; set; }
    }
}
