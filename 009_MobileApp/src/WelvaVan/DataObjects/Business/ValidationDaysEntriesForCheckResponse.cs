/*
 * Response to a validation-days check: header texts, a list of state background colours, a list of
 * state picture numbers, the validation days, and the employees that form the context. Only
 * [DataMember] properties are serialized. The constructor gives each of the four collections an
 * empty list, so code filling the response can add to them without null checks.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ValidationDaysEntriesForCheckResponse : ResponseBase
    {
        public ValidationDaysEntriesForCheckResponse()
        {
            this.StatesBgColor = new System.Collections.Generic.List<string>();
            this.StatesPictures = new System.Collections.Generic.List<int>();
            this.Days = new System.Collections.Generic.List<Containers.ValidationDayContainer>();
            this.EmployeesForContext = new System.Collections.Generic.List<Containers.EmployeeContainer>();
        }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Subtitle { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<string> StatesBgColor { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<int> StatesPictures { get; set; }

        [DataMember]
        public System.Collections.Generic.IList<Containers.ValidationDayContainer> Days { get; set; }

        [DataMember]
        public System.Collections.Generic.List<Containers.EmployeeContainer> EmployeesForContext { get; set; }
    }
}
