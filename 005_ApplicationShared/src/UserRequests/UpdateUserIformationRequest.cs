/*
 * Carries a single IsVerified flag for a user information update; the flag defaults to false.
 */
namespace Application.Shared.UserRequests
{
    public class UpdateUserIformationRequest
    {
        public bool IsVerified { get; set; }

        public UpdateUserIformationRequest() { }

        public UpdateUserIformationRequest(
            bool isVerified
        )
        {
            IsVerified = isVerified;
        }
    }
}
