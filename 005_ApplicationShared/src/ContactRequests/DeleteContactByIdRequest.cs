/*
 * Request that names the contact to delete, through the id passed to BaseByIdRequest. It adds no
 * fields.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.ContactRequests
{
    public class DeleteContactByIdRequest : BaseByIdRequest
    {
        public DeleteContactByIdRequest()
        {
        }

        public DeleteContactByIdRequest(string id) : base(id)
        {
        }
    }
}
