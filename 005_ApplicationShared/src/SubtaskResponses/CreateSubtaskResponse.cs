/*
 * Returned after a subtask is created, holding its new Id in the base and its Created timestamp.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.SubtaskResponses
{
    public class CreateSubtaskResponse : BaseResponse
    {
        public DateTime Created { get; set; }

        public CreateSubtaskResponse() : base() { }
        public CreateSubtaskResponse (
            DateTime created,
            string id
        ) : base(id)
        {
            Created = created;
        }
    }
}
