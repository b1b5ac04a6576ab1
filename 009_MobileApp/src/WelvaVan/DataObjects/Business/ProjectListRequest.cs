/*
 * Asks for the project list of an employee, given by user name or nullable id, with a flag to
 * filter on planification.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ProjectListRequest : RequestBase
    {
        [DataMember]
        public string EmployeeUser { get; set; }

        [DataMember]
        public int? EmployeeId { get; set; }
        [DataMember]
        public bool FilterOnPlanification { get; set; }
    }
}
