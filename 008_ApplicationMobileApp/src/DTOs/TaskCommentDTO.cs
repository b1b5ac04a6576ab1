/*
 * Adapts a task comment response for display, converting its creation time to local time and
 * deciding whether the current user is offered the delete option.
 */
using Application.MobileApp.Configurations;
using Application.Shared.TaskCommentResponses;
using System;

namespace Application.MobileApp.DTOs
{
    public class TaskCommentDTO : BaseDTO
    {
        #region Constructors

        public TaskCommentDTO()
        {
        }

        public TaskCommentDTO(GetTaskCommentResponse taskComment) : base(taskComment.Id)
        {
            Comment = taskComment.Comment;
            Created = taskComment.Created.ToLocalTime();
            // Delete is offered only on the current user's own comments, found by comparing the
            // creator id with UserConfigurations.Id.
            IsDeleteVisible = taskComment.CreatorId.Equals(UserConfigurations.Id);
            UserFullName = taskComment.CreatorFullName;
        }

        #endregion

        #region Properties

        public string Comment { get; set; }

        public DateTime Created { get; set; }

        public string CreatedText
        {
            get 
            {
                // Uses a 24-hour clock with the four-digit year first.
                return Created.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        public bool IsDeleteVisible { get; set; }

        public string UserFullName { get; set; }

        #endregion
    }
}
