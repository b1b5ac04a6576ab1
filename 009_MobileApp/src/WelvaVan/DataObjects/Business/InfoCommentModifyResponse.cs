/*
 * Reply naming the day as Year, Month and Day and carrying the comment as an InfoCommentContainer.
 * This is a different type from the request's CommentInfoModifyContainer, and the constructor
 * starts it empty.
 */
using WelvaVan.DataObjects.Business.Containers;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class InfoCommentModifyResponse : ResponseBase
    {
        public InfoCommentModifyResponse()
        {
            CommentInfo = new InfoCommentContainer();
        }

        [DataMember]
        public int Year { get; set; }
        [DataMember]
        public int Month { get; set; }
        [DataMember]
        public int Day { get; set; }
        [DataMember]
        public InfoCommentContainer CommentInfo { get; set; }
    }
}
