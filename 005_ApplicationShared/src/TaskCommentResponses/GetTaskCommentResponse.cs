/*
 * Read model for one task comment: its text, creation time, the creator's Id and an optional
 * display name.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.TaskCommentResponses
{
    public class GetTaskCommentResponse: BaseResponse
    {
        public string Comment { get; set; }
        public DateTime Created { get; set; }
        /// <summary>
        /// Nullable, so a comment can carry a CreatorId with no name filled in.
        /// </summary>
        public string? CreatorFullName { get; set; }
        public string CreatorId { get; set; }

        public GetTaskCommentResponse() : base() { }

        /// <summary>
        /// Parameters are in alphabetical order, not property order; id comes last and goes to the
        /// base.
        /// </summary>
        public GetTaskCommentResponse(
            string comment,
            DateTime created,
            string? creatorFullName,
            string creatorId,
            string id
        ) : base(id)
        {
            Comment = comment;
            Created = created;
            CreatorFullName = creatorFullName;
            CreatorId = creatorId;
        }
    }
}
