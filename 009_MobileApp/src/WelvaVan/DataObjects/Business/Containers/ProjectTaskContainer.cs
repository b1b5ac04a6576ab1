/*
 * Describes one project task: nullable ids, name, code, description, search text, a duration in
 * whole minutes and an attached comment.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class ProjectTaskContainer
    {
        [DataMember]
        public int? ProjectTaskId { get; set; }

        [DataMember]
        public int? ProjectTaskCatalogId { get; set; }

        [DataMember]
        public string ProjectTaskName { get; set; }

        [DataMember]
        public string ProjectTaskCode { get; set; }

        [DataMember]
        public string ProjectTaskDescription { get; set; }

        [DataMember]
        public string SearchText { get; set; }

        [DataMember]
        public int DurationInMinutes { get; set; }
        /// <summary>
        /// Converts the minute count to a TimeSpan and formats it with DataObjectsHelper, so 90
        /// becomes a span of 1 hour 30 minutes before formatting; it is not serialized.
        /// </summary>
        public string DurationInMinutesText { get { return DataObjectsHelper.FormatTimeSpan(TimeSpan.FromMinutes(DurationInMinutes)); } }

        [DataMember]
        public InfoCommentContainer CommentInfo { get; set; }
    }
}
