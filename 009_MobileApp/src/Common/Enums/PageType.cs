namespace MobileApp.Common.Enums
{
    /// <summary>
    /// The values are the server's page type codes; Payment (9) opens no page in the app.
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
        Payment = 9,
        CreateNotification = 10,
        NotificationCategories = 11
    }
}
