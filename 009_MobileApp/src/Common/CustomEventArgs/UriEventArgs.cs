namespace MobileApp.Common.CustomEventArgs;

/// <summary>
/// Event data carrying one URI.
/// </summary>
public class UriEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the UriEventArgs class.
    /// </summary>
    /// <param name="value">Uri</param>
    public UriEventArgs(Uri value)
    {
        Value = value;
    }

    public Uri Value { get; private set; }
}
