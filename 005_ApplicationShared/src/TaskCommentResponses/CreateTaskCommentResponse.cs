/*
 * Returned after a comment is created: the new comment's Id, held by the base, and its Created
 * timestamp.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.TaskCommentResponses
{
    public class CreateTaskCommentResponse : BaseResponse
    {
        public DateTime Created { get; set; }

        public CreateTaskCommentResponse() : base() { }

        public CreateTaskCommentResponse(
            DateTime created,
            string id
        ) : base(id)
        {
            Created = created;
        }
    }
}
