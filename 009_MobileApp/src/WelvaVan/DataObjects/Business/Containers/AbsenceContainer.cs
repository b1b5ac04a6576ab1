/*
 * Carries one absence entry as a data contract: its id, label, active flag, a numeric kind and a
 * list of department ids.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class AbsenceContainer
    {
        public AbsenceContainer()
        {
            // A new instance starts with an empty department list rather than null.
            DepartmentIds = new List<int>();
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public IList<int> DepartmentIds { get; set; }

        [DataMember]
        public string Label{ get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public int AbsenceKind { get; set; }
    }
}
