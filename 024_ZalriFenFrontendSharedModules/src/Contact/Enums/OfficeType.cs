namespace ZalriFen.Frontend.Shared.Modules.Contact.Enums
{
    /// <summary>
    /// OfficeSelvezo is value zero, so an unset type reads as OfficeSelvezo.
    /// </summary>
    public enum OfficeType
    {
        OfficeSelvezo,
        OfficeIndependent,
        ContactCenter,
        Department,
        RemoteOffice
    }
}
