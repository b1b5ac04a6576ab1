namespace DrameLix.Extensions;

public static class DispatcherExtensions
{
    /// <summary>
    /// The dispatcher of a bindable object itself; for any other caller (services, signers) that of
    /// the running application, else that of the current thread.
    /// </summary>
    public static IDispatcher GetDispatcher(this object source)
    {
        return (source as BindableObject)?.Dispatcher ?? Application.Current?.Dispatcher ?? Dispatcher.GetForCurrentThread();
    }
}
