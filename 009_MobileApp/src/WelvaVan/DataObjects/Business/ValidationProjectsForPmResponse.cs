/*
 * Response listing validation projects with header texts and lists of state colours and state
 * pictures; only [DataMember] properties are serialized.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ValidationProjectsForPmResponse : ResponseBase
    {
        /// <summary>
        /// All three collections start as empty lists, so a fresh response never returns null for
        /// them, and one left unfilled serializes as empty.
        /// </summary>
        public ValidationProjectsForPmResponse()
        {
            this.StatesBgColor = new System.Collections.Generic.List<string>();
            this.StatesPictures = new System.Collections.Generic.List<int>();
            this.Projects = new System.Collections.Generic.List<Containers.ValidationProjectContainer>();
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
        public System.Collections.Generic.IList<Containers.ValidationProjectContainer> Projects { get; set; }
    }
}
