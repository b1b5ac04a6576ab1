/*
 * Declares the collector and handler for caught and uncaught exceptions.
 */
namespace DrameLix.Error;

public interface IErrorProcessor
{
    IList<Exception> Exceptions { get; }
    void HandleException(Exception exception);
    void HandleUncaughtException(Exception exception);
}
