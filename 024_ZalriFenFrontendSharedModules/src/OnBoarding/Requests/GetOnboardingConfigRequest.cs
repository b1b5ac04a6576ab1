/*
 * Request without fields, answered by GetOnboardingConfigResponse with countries, URLs and
 * questions.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests
{
    public class GetOnboardingConfigRequest : RequestBase
    {
    }
}
