/*
 * Per-device push token, ID and platform, plus two static flags shared app-wide.
 */
using Xamarin.Forms.Internals;

/// <summary>
/// Keeps every member from being stripped by the Xamarin linker.
/// </summary>
[Preserve(AllMembers = true)]
public class DeviceID
{
    public string PushNotifToken { get; set; }
    public string DeviceId { get; set; }
    public string Platform { get; set; }
    public static bool IsTestFlight { get; set; } = false;
    public static bool isDisableGeo { get; set; } = true;
}
