/*
 * Lists startup modes; only Normal carries the CopyTo attribute naming AttemptChangePasswordInfo.
 */
using QuaroNo.Copier;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Enums
{
    public enum StartupModus
    {
        [CopyTo("AttemptChangePasswordInfo")] Normal,
        Xs2a,
        Payconiq,
        Conectus,
        Bancontact
    }
}
