namespace MobileApp.Common.CustomEventArgs;

/// <summary>
/// Event data carrying one integer value.
/// </summary>
public class IntegerEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the IntegerEventArgs class.
    /// </summary>
    /// <param name="value">int</param>
    public IntegerEventArgs(int value)
    {
        Value = value;
    }

    public int Value { get; private set; }
}
