/*
 * Comment creation payload: the comment text, plus the TaskId of the task it belongs to, which the
 * base stores.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.TaskCommentRequests
{
    public class CreateTaskCommentRequest: BaseByTaskIdRequest
    {
        public string Comment { get; set; }

        public CreateTaskCommentRequest() : base() { }

        public CreateTaskCommentRequest(
            string comment,
            string taskId
        ): base(taskId)
        {
            Comment = comment;
        }
    }
}
