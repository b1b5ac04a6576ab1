/*
 * Request without fields; the type alone identifies the start-onboarding call.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests
{
    public class StartOnBoardingRequest : RequestBase
    {
    }
}
