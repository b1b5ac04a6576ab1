/*
 * Holds a project id and name, serialized as a data contract.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class FurnitureProjectContainer
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string ProjectName { get; set; }
    }
}
