/*
 * Describes one list cell: the work item it refers to, a numeric kind, three text lines, lock and
 * validation state, and an optional travel time text.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class DisplayListCellContainer
    {
        [DataMember]
        public int WorkItemId { get; set; }

        [DataMember]
        public int ListCellKind { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string SubTitle { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool IsVerifiedAndLocked { get; set; }

        [DataMember]
        public int ValidationState { get; set; }

        /// <summary>
        /// True only when TravelTimeText is neither null nor empty; it is computed on each read
        /// and, lacking a DataMember attribute, is not serialized.
        /// </summary>
        public bool TravelTimeVisible
        {
            get
            {
                return !string.IsNullOrEmpty(TravelTimeText);
            }
        }

        [DataMember]
        public string TravelTimeText { get; set; }
    }
}
