/*
 * Base contract for the Prepare-adding signers here: StartSigning takes nothing; FinishSigning
 * takes a PIN and AuthenticationMethod.
 */
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace MobileApp.Shared.Signers;

public interface ISigner
{
    Task StartSigning();
    Task FinishSigning(string pin, AuthenticationMethod authenticationMethod);
}
