/*
 * Carries a comment and its pictures for a change, linked by a nullable work time id and a
 * nullable project task id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class CommentInfoModifyContainer
    {
        public CommentInfoModifyContainer()
        {
            // A new instance starts with an empty picture list rather than null.
            Pictures = new List<PictureModifyContainer>();
        }

        [DataMember]
        public int? WorkTimeId { get; set; }

        [DataMember]
        public int? ProjectTaskId { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public IList<PictureModifyContainer> Pictures { get; set; }
    }
}
