using CommunityToolkit.Mvvm.Messaging;

namespace MobileApp.Shared.Utils;

/// <summary>
/// Events between parts of the app that hold no reference to each other (app, pages, processors).
/// A subscriber is held weakly, and subscribing again replaces its earlier handler for that event.
/// </summary>
public static class InternalCommunicationUtil
{
    public static void Handle<T>(object subscriber, Action<T> handler) where T : class
    {
        WeakReferenceMessenger.Default.Unregister<T>(subscriber);
        WeakReferenceMessenger.Default.Register<T>(subscriber, (_, message) => handler(message));
    }

    public static void Trigger<T>(T communicationEvent) where T : class
    {
        WeakReferenceMessenger.Default.Send(communicationEvent);
    }
}
