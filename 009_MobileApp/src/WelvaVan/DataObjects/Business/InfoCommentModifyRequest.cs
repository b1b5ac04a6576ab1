/*
 * Request to modify a comment entry for one employee on one day. The day is given as separate
 * Year, Month and Day integers, with an optional department id.
 */
using WelvaVan.DataObjects.Business.Containers;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    public class InfoCommentModifyRequest : RequestBase
    {
        /// <summary>
        /// The constructor creates an empty CommentInfo container, so callers can fill its fields
        /// without a null check.
        /// </summary>
        public InfoCommentModifyRequest()
        {
            CommentInfo = new CommentInfoModifyContainer();
        }

        [DataMember]
        public string EmployeeUser { get; set; }
        [DataMember]
        public int? EmployeeId { get; set; }
        [DataMember]
        public int Year { get; set; }
        [DataMember]
        public int Month { get; set; }
        [DataMember] 
        public int Day { get; set; }
        [DataMember]
        public CommentInfoModifyContainer CommentInfo { get; set; }

        [DataMember]
        public int? SelectedDepartmentId { get; set; }

    }
}
