/*
 * Declares password change as three calls. ChangePasswordStart takes an installation file's name
 * and bytes, and its response goes to ChangePasswordFinish with a PIN. ChangePasswordConfirm takes
 * the file again, an encrypted private key, a new PIN challenge, and the current, new and repeated
 * PINs.
 */
using System.Threading.Tasks;
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Responses;

namespace MobileApp.Shared.Services;

public interface IChangePasswordService
{
    Task<ControllerResult<ChangePasswordStartResponse>> ChangePasswordStart(string installationFileName, byte[] installationFileByteArray);

    Task<ControllerResult<ChangePasswordFinishResponse>> ChangePasswordFinish(
        ChangePasswordStartResponse signStartResponse,
        string pin);

    Task<ControllerResult<ChangePasswordConfirmResponse>> ChangePasswordConfirm(string installationFileName, byte[] installationFileByteArray,
        string encryptedPrivateKey, string newPinChallenge, string currentPin, string newPin, string newPinRepeat);
}
