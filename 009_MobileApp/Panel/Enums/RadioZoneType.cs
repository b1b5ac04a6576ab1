namespace MobileApp.Enums
{
    /// <summary>
    /// Radio zone types with a name of their own (radiozone_type_id); other ids are plain zones.
    /// </summary>
    public enum RadioZoneType
    {
        ZT_ENTER = 1,
        ZT_PASS = 2
    }
}
