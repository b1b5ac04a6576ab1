/*
 * Holds a unit id and its text, serialized as a data contract.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class UnitContainer
    {
        [DataMember]
        public int UnitId { get; set; }

        [DataMember]
        public string UnitText { get; set; }
    }
}
