namespace MobileApp.Common.CustomEventArgs;

/// <summary>
/// Event data carrying one string value.
/// </summary>
public class StringEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the StringEventArgs class.
    /// </summary>
    /// <param name="value">string</param>
    public StringEventArgs(string value)
    {
        Value = value;
    }

    public string Value { get; private set; }
}
