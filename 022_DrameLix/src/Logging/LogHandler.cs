namespace DrameLix.Logging;

/// <summary>
/// Keeps the entries of this run in memory (GiveLogging hands out a copy), writes each one to the
/// debug output and passes it to the registered callback.
/// </summary>
public class LogHandler : ILogHandler
{
    private readonly List<LogEntry> _entries = new List<LogEntry>();
    private Action<OnLoggingReceivedEventArgs> _onLoggingReceived;

    public Action<OnLoggingReceivedEventArgs> OnLoggingReceived
    {
        set { _onLoggingReceived = value; }
    }

    public void Log(LogType type, string message)
    {
        var entry = new LogEntry { Type = type, Message = message, Time = DateTime.Now };
        lock (_entries)
        {
            _entries.Add(entry);
        }

        System.Diagnostics.Debug.WriteLine(entry.ToString());
        _onLoggingReceived?.Invoke(new OnLoggingReceivedEventArgs(entry));
    }

    public void LogException(Exception exception)
    {
        Log(LogType.Error, exception?.ToString());
    }

    public IList<LogEntry> GiveLogging()
    {
        lock (_entries)
        {
            return _entries.ToList();
        }
    }

    public void Reset()
    {
        lock (_entries)
        {
            _entries.Clear();
        }
    }
}
