/*
 * Response listing validation days with header texts and lists of state colours and state
 * pictures. It matches the check response except that it has no employee context list. Only
 * [DataMember] properties are serialized.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ValidationDaysEntriesResponse : ResponseBase
    {
        /// <summary>
        /// Each of the three collections starts as an empty list, so a new response never exposes
        /// null lists.
        /// </summary>
        public ValidationDaysEntriesResponse()
        {
            this.StatesBgColor = new System.Collections.Generic.List<string>();
            this.StatesPictures = new System.Collections.Generic.List<int>();
            this.Days = new System.Collections.Generic.List<Containers.ValidationDayContainer>();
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
    }
}
