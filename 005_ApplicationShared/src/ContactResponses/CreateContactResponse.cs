/*
 * Response for contact creation. It only forwards the new id to BaseResponse.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.ContactResponses
{
    public class CreateContactResponse : BaseResponse
    {
        public CreateContactResponse()
        {
        }

        public CreateContactResponse(string id) : base(id)
        {
        }
    }
}
