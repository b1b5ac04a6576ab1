/*
 * Adds nothing to the message-carrying response; only a general result code comes back.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses
{
    public class EndOnBoardingResponse : ResponseWithMessageBase<GeneralResultCode>
    {

    }
}
