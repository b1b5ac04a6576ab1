/*
 * Declares logging with typed entries, a callback for new entries, retrieval and reset.
 */
namespace DrameLix.Logging;

public enum LogType
{
    Debug,
    Info,
    /// <summary>
    /// Has the same value as Info, so both names compare equal and System still gets the value 2.
    /// </summary>
    Information = Info,
    System,
    Navigation,
    Session,
    Warning,
    Error
}

public interface ILogHandler
{
    Action<OnLoggingReceivedEventArgs> OnLoggingReceived { set; }
    void Log(LogType type, string message);
    void LogException(Exception exception);

    IList<LogEntry> GiveLogging();

    void Reset();
}
