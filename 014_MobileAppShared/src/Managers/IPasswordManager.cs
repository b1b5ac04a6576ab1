/*
 * Declares PIN change calls: a sign start that returns a ControllerResult, a sign finish that
 * takes the PIN, and new and repeated PIN calls that each return a bool.
 */
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Responses;

namespace MobileApp.Shared.Managers;

public interface IPasswordManager
    : IManager
{
    bool IsSigningForChange { get; set; }

    Task<ControllerResult<ChangePasswordStartResponse>> ChangePasswordSignStart(bool fromAuthenticationPage = false);
    Task ChangePasswordSignFinish(string pin);
    Task<bool> ChangePasswordNewPin(string newPin);
    Task<bool> ChangePasswordRepeatNewPin(string repeatedNewPin);
}
