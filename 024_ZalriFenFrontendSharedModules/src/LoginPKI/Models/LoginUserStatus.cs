/*
 * Lists login user statuses with explicit values 0 to 6, each tagged with CopyTo naming
 * AttemptLoginPkiResult.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public enum LoginUserStatus
    {
        /// <summary>
        /// The explicit numbers stay fixed if members are reordered, unlike the implicitly numbered
        /// enums beside this one.
        /// </summary>
        [CopyTo("AttemptLoginPkiResult")]NietGeactiveerd = 0,
        [CopyTo("AttemptLoginPkiResult")]RegistratieVervallen = 1,
        [CopyTo("AttemptLoginPkiResult")]Actief = 2,
        [CopyTo("AttemptLoginPkiResult")]Geblokeerd = 3,
        [CopyTo("AttemptLoginPkiResult")]Verwijderd = 4,
        [CopyTo("AttemptLoginPkiResult")]ConfirmationRequired = 5,
        [CopyTo("AttemptLoginPkiResult")]Inactief = 6
    }
}
