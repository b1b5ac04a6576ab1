/*
 * Pairs a bonus time id with its display name for transport as a data contract.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class BonusDefinitionContainer
    {
        [DataMember]
        public int BonusTimeId { get; set; }

        [DataMember]
        public string BonusTimeName { get; set; }
    }
}
