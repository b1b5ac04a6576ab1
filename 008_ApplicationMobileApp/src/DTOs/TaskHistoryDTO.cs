/*
 * Holds one task history entry for display: its text and its creation time converted to local
 * time. Unlike the entity DTOs above, it has no Id and no change notification.
 */
using Application.MobileApp.Configurations;
using Application.Shared.TaskHistoryResponses;
using System;

namespace Application.MobileApp.DTOs
{
    public class TaskHistoryDTO
    {
        #region Constructors

        public TaskHistoryDTO()
        {
        }

        public TaskHistoryDTO(GetTaskHistoryResponse taskHistory)
        {
            Content = taskHistory.Content;
            Created = taskHistory.Created.ToLocalTime();
        }

        #endregion

        #region Properties

        public string Content { get; set; }

        public DateTime Created { get; set; }

        public string CreatedText
        {
            get
            {
                // Uses the same timestamp pattern as TaskCommentDTO.
                return Created.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        #endregion
    }
}
