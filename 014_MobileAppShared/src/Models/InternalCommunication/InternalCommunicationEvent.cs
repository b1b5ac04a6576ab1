namespace MobileApp.Shared.Models.InternalCommunication;

/// <summary>
/// An event carrying one value.
/// </summary>
public abstract class InternalCommunicationEvent<T>(T value)
{
    public T Value { get; } = value;
}
