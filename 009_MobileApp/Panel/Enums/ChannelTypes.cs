namespace MobileApp.Enums
{
    /// <summary>
    /// The kinds of a device's communication channels (channel_type_id).
    /// </summary>
    public enum ChannelTypes
    {
        CSD = 1,
        Voice = 2,
        GPRS = 3,
        OpenInternet = 4
    }
}
