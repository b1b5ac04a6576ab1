/*
 * Response to removing installations; it adds nothing to ResponseBase.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses
{
    public class RemoveMobileInstallationFromLoginResponse : ResponseBase<GeneralResultCode>
    {
    }
}
