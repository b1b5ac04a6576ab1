/*
 * Request that names the contact invitation to accept, through the id it hands to BaseByIdRequest.
 * It adds no fields of its own.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.ContactRequests
{
    public class AcceptContactInvitationByIdRequest : BaseByIdRequest
    {
        public AcceptContactInvitationByIdRequest()
        {
        }

        public AcceptContactInvitationByIdRequest(string id) : base(id)
        {
        }
    }
}
