/*
 * Carries one free-text SearchParameter for a user search; it derives from no base class.
 */
namespace Application.Shared.UserRequests
{
    public class GetUsersBySearchParameterRequest
    {
        public string SearchParameter { get; set; }

        public GetUsersBySearchParameterRequest() { }

        public GetUsersBySearchParameterRequest(
            string searchParameter
        )
        {
            SearchParameter = searchParameter;
        }
    }
}
