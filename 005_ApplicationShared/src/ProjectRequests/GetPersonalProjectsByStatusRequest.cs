/*
 * Request for the caller's own projects across portfolios, filtered by the pending flag handed to
 * BaseByStatusRequest.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.ProjectRequests
{
    public class GetPersonalProjectsByStatusRequest : BaseByStatusRequest
    {
        public GetPersonalProjectsByStatusRequest()
        {
        }

        public GetPersonalProjectsByStatusRequest(bool isPending) : base(isPending)
        {
        }
    }
}
