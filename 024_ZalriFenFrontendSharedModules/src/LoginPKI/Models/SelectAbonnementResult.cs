/*
 * Lists subscription selection outcomes; only Error lacks the CopyTo attribute naming
 * AttemptLoginPkiResult.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public enum SelectAbonnementResult
    {
        [CopyTo("AttemptLoginPkiResult")]Success,
        [CopyTo("AttemptLoginPkiResult")]NoSuccess,
        Error
    }
}
