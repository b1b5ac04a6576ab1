namespace DrameLix.Logging;

/// <summary>
/// One line of the in-app log: what kind of entry, its text and when it was written.
/// </summary>
public class LogEntry
{
    public LogType Type { get; set; }
    public string Message { get; set; }
    public DateTime Time { get; set; }

    public override string ToString()
    {
        return $"{Time:HH:mm:ss.fff} [{Type}] {Message}";
    }
}

/// <summary>
/// Handed to ILogHandler.OnLoggingReceived for every new entry.
/// </summary>
public class OnLoggingReceivedEventArgs : EventArgs
{
    public LogEntry LogEntry { get; }

    public OnLoggingReceivedEventArgs(LogEntry logEntry)
    {
        LogEntry = logEntry;
    }
}
