namespace MobileApp.Common.CustomEventArgs;

/// <summary>
/// Both dates may be null, so clearing or first setting a date can be told apart.
/// </summary>
public class NullableDateChangedEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the NullableDateChangedEventArgs class.
    /// </summary>
    public NullableDateChangedEventArgs(DateTime? oldDate, DateTime? newDate)
    {
        OldDate = oldDate;
        NewDate = newDate;
    }
    public DateTime? OldDate { get; private set; }
    public DateTime? NewDate { get; private set; }
}
