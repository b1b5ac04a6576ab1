namespace ZalriFen.Frontend.Shared.Modules.Registration.Enums
{
    /// <summary>
    /// Members carry the default numbering, with OnlineAtSelvezo as zero.
    /// </summary>
    public enum RegistrationType
    {
        OnlineAtSelvezo,
        Office,
        ReceivedCodes,
        Itsme
    }
}
