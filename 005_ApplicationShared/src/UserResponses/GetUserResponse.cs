/*
 * Basic user read model: an Id through the base, plus Email, FirstName and LastName. The
 * constructor takes id third, between firstName and lastName, in alphabetical order.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.UserResponses
{
    public class GetUserResponse : BaseResponse
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public GetUserResponse() : base() { }

        public GetUserResponse(string email, string firstName, string id, string lastName) : base(id)
        {
            Email = email;
            FirstName = firstName;
            LastName = lastName;
        }
    }
}
