/*
 * Carries only the subtask's Id; no finish date value travels with the request.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.SubtaskRequests
{
    public class UpdateFinishDateInSubtaskRequest: BaseByIdRequest
    {
        public UpdateFinishDateInSubtaskRequest() : base() { }

        public UpdateFinishDateInSubtaskRequest(
            string id
        ) : base(id) { }
    }
}
