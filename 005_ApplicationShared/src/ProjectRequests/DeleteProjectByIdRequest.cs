/*
 * Request that names the project to delete, through the id passed to BaseByIdRequest.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.ProjectRequests
{
    public class DeleteProjectByIdRequest : BaseByIdRequest
    {
        public DeleteProjectByIdRequest()
        {
        }

        public DeleteProjectByIdRequest(string id) : base(id)
        {
        }
    }
}
