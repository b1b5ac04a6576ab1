/*
 * Answers a preferences update; the result code and the message both come from the base.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Communication
{
    public class UpdateCommunicationPreferencesResponse : ResponseWithMessageBase<GeneralResultCode>
    {
    }
}
