/*
 * Lists login attempt outcomes, each tagged with CopyTo naming AttemptLoginPkiResult; implicit
 * values run from Success = 0 to SuccessSelectAbo = 3.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public enum AttemptLoginResult
    {
        [CopyTo("AttemptLoginPkiResult")] Success,
        [CopyTo("AttemptLoginPkiResult")] NoSuccessAllowNewAttempt,
        [CopyTo("AttemptLoginPkiResult")] NoSuccessBlockInstallation,
        [CopyTo("AttemptLoginPkiResult")] SuccessSelectAbo
    }
}
