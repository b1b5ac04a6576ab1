namespace MobileApp.Enums
{
    /// <summary>
    /// A zone's (loop's) status as the server numbers it.
    /// </summary>
    public enum ZoneStatus
    {
        Zone_Restore = 0,
        Zone_Alarm = 1,
        Zone_RestoreWithoutAlarm = 2,
        Zone_Fire = 3,
        Zone_RestoreWithoutFire = 4,
        Zone_Trouble = 5,
        Zone_Off = 6
    }
}
