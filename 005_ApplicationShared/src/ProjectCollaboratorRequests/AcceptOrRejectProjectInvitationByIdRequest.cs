/*
 * Request that names the project invitation to accept or reject, through the id given to
 * BaseByIdRequest. It has no other fields.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.ProjectCollaboratorRequests
{
    public class AcceptOrRejectProjectInvitationByIdRequest : BaseByIdRequest
    {
        public AcceptOrRejectProjectInvitationByIdRequest()
        {
        }

        public AcceptOrRejectProjectInvitationByIdRequest(string id) : base(id)
        {
        }
    }
}
