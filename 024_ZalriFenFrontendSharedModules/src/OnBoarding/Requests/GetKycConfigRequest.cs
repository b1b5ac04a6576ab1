/*
 * Request without fields, answered by GetKycConfigResponse and its KYC option lists.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests
{
    public class GetKycConfigRequest : RequestBase
    {
    }
}
