/// <summary>
/// Static screen size, orientation, density, app version, device ID, and passcode and
/// push-notification flags shared across the app; isPasscode starts false.
/// </summary>
public  class deviceParam
{
    public static bool isPasscode { get; set; } = false;
    public static double ScreenWidth { get; set; }
    public static double ScreenHeight { get; set; }
    public static string ScreenOrientation { get; set; }
    public static double ScreenDensity { get; set; }
    public static string AppVer { get; set; }
    public static string IdDevice { get; set; }
    public static bool IsPushNotification { get; set; }
}
