namespace MobileApp.PlatformsHooks.Events;

/// <summary>
/// Used currently for register push notification
/// </summary>
public class RegisterEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RegisterEventArgs"/> class.
    /// </summary>
    public RegisterEventArgs(int deviceType, string deviceName, string registrationId)
    {
        // No value is checked. A null registration id is passed through unchanged.
        this.DeviceType = deviceType;
        this.DeviceName = deviceName;
        this.RegistrationId = registrationId;
    }

    /// <summary>
    /// Gets the device type.
    /// </summary>
    public int DeviceType { get; private set; }

    /// <summary>
    /// Gets the name of the device.
    /// </summary>
    public string DeviceName { get; private set; }

    /// <summary>
    /// Gets the registration id.
    /// </summary>
    public string RegistrationId { get; private set; }
}
