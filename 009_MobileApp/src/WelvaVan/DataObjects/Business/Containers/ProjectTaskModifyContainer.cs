/*
 * Describes one change to a project task: a numeric action, nullable task and catalog ids, free
 * task name and code texts, a duration in minutes and comment changes.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class ProjectTaskModifyContainer
    {
        [DataMember]
        public int Action { get; set; }

        [DataMember]
        public int? ProjectTaskId { get; set; }

        [DataMember]
        public int? ProjectTaskCatalogId { get; set; }

        [DataMember]
        public string FreeProjectTask { get; set; }

        [DataMember]
        public string FreeProjectCode { get; set; }

        [DataMember]
        public int DurationInMinutes { get; set; }

        /// <summary>
        /// Uses the same comment change shape as the work time change request.
        /// </summary>
        [DataMember]
        public CommentInfoModifyContainer CommentInfo { get; set; }
    }
}
