namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums
{
    /// <summary>
    /// Unknown is not last, so Galvelio has the highest value; a new member should go after Galvelio.
    /// </summary>
    public enum StoredTransferOrigin
    {
        OnlineAtSelvezo,
        OnlineAtSelvezoForProfessionals,
        MobileAtSelvezo,
        MobileProAtSelvezo,
        XS2A,
        Unknown,
        Galvelio
    }
}
