/*
 * Carries a comment with its picture links, linked by nullable work time, project task and
 * department ids, together with a label and lock and validation state.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class InfoCommentContainer
    {
        public InfoCommentContainer()
        {
            // A new instance starts with an empty picture list rather than null.
            PictureLinks = new List<PictureContainer>();
        }

        [DataMember]
        public int? WorkTimeId { get; set; }

        [DataMember]
        public int? ProjectTaskId { get; set; }

        [DataMember]
        public int? DepartmentId { get; set; }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public bool IsVerifiedAndLocked { get; set; }

        [DataMember]
        public int ValidationState { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public IList<PictureContainer> PictureLinks { get; set; }
    }
}
