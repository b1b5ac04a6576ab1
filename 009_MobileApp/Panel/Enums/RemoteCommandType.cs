namespace MobileApp.Enums
{
    /// <summary>
    /// The remote commands the server passes on to a panel; sent by name.
    /// </summary>
    public enum RemoteCommandType
    {
        RC_TO_STAND,
        RC_FROM_STAND,
        RC_SIGNAL,
        RC_REPORT,
        RC_UPDATE_FIRMWARE
    }
}
