/*
 * Adds no fields to RequestBase; the type alone identifies the end-onboarding call.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests
{
    public class EndOnBoardingRequest : RequestBase
    {

    }
}
