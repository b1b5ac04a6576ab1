/*
 * Holds an employee id, label and IsMe flag, serialized as a data contract.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class EmployeeContainer
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public bool IsMe { get; set; }
    }
}
