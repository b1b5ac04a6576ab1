/*
 * Holds a department id and label, serialized as a data contract.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class DepartmentContainer
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Label { get; set; }
    }
}
