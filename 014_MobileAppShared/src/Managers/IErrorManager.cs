/*
 * Holds an error title, message and MessageModel, plus retry and cancel callbacks as settable
 * Actions.
 */
using QuaroNo.Response;

namespace MobileApp.Shared.Managers;

public interface IErrorManager
    : IManager
{
    string Title { get; set; }
    string Message { get; set; }

    MessageModel MessageModel { get; set; }
    Action RetryCallback { get; set; }
    Action CancelCallback { get; set; }
}
