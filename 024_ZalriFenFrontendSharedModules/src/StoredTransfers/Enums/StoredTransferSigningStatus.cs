/*
 * Signing states of a stored transfer; NotFound is 0 and therefore the default value.
 */
namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums
{
    public enum StoredTransferSigningStatus
    {
        NotFound,
        UnsignedUserCanSign,
        UnsignedUserCannotSign,
        PartiallySigned,
        FullySigned,
        Invalid
    }
}
