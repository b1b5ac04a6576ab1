/*
 * Answers the removal of the mobile installation with only a general result code.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.Installation
{
    public class RemoveMobileInstallationResponse : ResponseBase<GeneralResultCode>
    {
    }
}
