/*
 * One stored log entry: a numeric id, the message text and a timestamp string.
 */
namespace MobileApp.Contracts.Models
{
    public interface ILog
    {
        int LogId { get; set; }
        string Message { get; set; }
        string Timestamp { get; set; }
    }
}
