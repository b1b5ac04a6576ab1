/*
 * Identifies the subtask to delete by Id; it adds no fields to the id-only base request.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.SubtaskRequests
{
    public class DeleteSubtaskByIdRequest: BaseByIdRequest
    {
        public DeleteSubtaskByIdRequest() : base() { }

        public DeleteSubtaskByIdRequest(
            string id
        ): base(id) { }
    }
}
