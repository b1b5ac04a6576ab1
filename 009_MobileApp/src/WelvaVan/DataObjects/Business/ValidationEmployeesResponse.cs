/*
 * Response carrying validation employees with header texts and lists of state colours and state
 * pictures; only [DataMember] properties are serialized.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ValidationEmployeesResponse : ResponseBase
    {
        /// <summary>
        /// Each of the three collections is set to an empty list, so code building the response can
        /// add entries without null checks.
        /// </summary>
        public ValidationEmployeesResponse()
        {
            this.StatesBgColor = new System.Collections.Generic.List<string>();
            this.StatesPictures = new System.Collections.Generic.List<int>();
            this.Employees = new System.Collections.Generic.List<Containers.ValidationEmployeeContainer>();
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
        public System.Collections.Generic.IList<Containers.ValidationEmployeeContainer> Employees { get; set; }
    }
}
