namespace MobileApp.Common.Enums
{
    /// <summary>
    /// Value 9 is unused and CreateNotification is 10, so the values are not contiguous.
    /// </summary>
    public enum PageType
    {
        None = 0,
        News = 1,
        Normal = 2,
        Info = 3,
        Linkable = 4,
        Favorites = 5,
        AR_camera = 6,
        AR_web = 7,
        Pdf = 8,
        CreateNotification = 10,
        NotificationCategories = 11
    }
}
