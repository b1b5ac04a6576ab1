/*
 * Request to change the role of the project collaborator whose id is passed to BaseByIdRequest.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.ProjectCollaboratorRequests
{
    public class UpdateProjectCollaboratorRequest : BaseByIdRequest
    {
        public string RoleId { get; set; }

        public UpdateProjectCollaboratorRequest()
        {
        }

        public UpdateProjectCollaboratorRequest(string id, string roleId) : base(id)
        {
            RoleId = roleId;
        }
    }
}
