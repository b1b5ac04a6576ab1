/*
 * Parameterless request; its empty constructor adds no setup.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Payconiq.Requests
{
    public class GetPayconiqKycInfoRequest : RequestBase
    {
        public GetPayconiqKycInfoRequest()
        {
        }
    }
}
