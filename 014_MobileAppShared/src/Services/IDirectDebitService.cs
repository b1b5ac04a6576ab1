/*
 * Declares reading direct debits for one IBAN or a list of IBANs, and changing a direct debit
 * through a two-step signing flow. ModifyDirectDebitSignStart takes the direct debit, the kind of
 * change and an installation file. Its response is then passed to ModifyDirectDebitSignFinish with
 * a PIN and an authentication method.
 */
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Responses;

namespace MobileApp.Shared.Services;

public interface IDirectDebitService
{
    Task<List<DirectDebitModel>> GetDirectDebits(string iban);

    /// <summary>
    /// An overload that takes several IBANs and returns a single flat list.
    /// </summary>
    Task<List<DirectDebitModel>> GetDirectDebits(List<string> ibans);

    Task<ControllerResult<ModifyDirectDebitSignStartResponse>> ModifyDirectDebitSignStart(
        DirectDebitModel directDebit, ModifyDirectDebitType type,
        string installationFileName,
        byte[] installationFileByteArray);

    Task<ControllerResult<ModifyDirectDebitSignFinishResponse>> ModifyDirectDebitSignFinish(
        ModifyDirectDebitSignStartResponse signStartResponse, string pin,
        ZalriFen.Frontend.Shared.Modules.Authentication.Enums.AuthenticationMethod authenticationMethod);
}
