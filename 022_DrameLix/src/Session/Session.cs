/*
 * Holds one session's mutable state: its id, the encryption and endpoint keys with their mode
 * flags, and a subscription-change flag. The id can be written once until Reset, which returns
 * every value to its initial state.
 */
using DrameLix.Session;

namespace DrameLix.Session;

public sealed class Session : ISession
{
    public string SessionId { get; private set; }
    public byte[] EncryptionKey { get; private set; }
    public bool OutgoingEncryptionMode { get; private set; }
    public bool IncomingEncryptionMode { get; private set; }
    public byte[] EndpointKey { get; private set; }
    public bool EndpointMode { get; private set; }
    public bool IsChangingSubscription { get; private set; }

    public void SetSessionId(string sessionId)
    {
        // Null or empty means unset, so after Reset a new id may be set. A second non-empty
        // assignment throws.
        if (!string.IsNullOrEmpty(SessionId))
        {
            throw new InvalidOperationException(
                "Overriding existing session's session id - this is not allowed, create a new session using Session.New first!");
        }
        SessionId = sessionId;
    }

    public void SetEncryptionKey(byte[] key)
    {
        EncryptionKey = key;
    }

    public void SetOutgoingEncryptionMode(bool enabled)
    {
        OutgoingEncryptionMode = enabled;
    }

    public void SetIncomingEncryptionMode(bool enabled)
    {
        IncomingEncryptionMode = enabled;
    }

    public void SetEndpointKey(byte[] key)
    {
        EndpointKey = key;
    }

    public void SetEndpointMode(bool enabled)
    {
        EndpointMode = enabled;
    }

    public void Reset()
    {
        // An empty string rather than null is used, and SetSessionId accepts either as unset.
        SessionId = string.Empty;
        EncryptionKey = null;
        EndpointKey = null;
        EndpointMode = false;
        IncomingEncryptionMode = false;
        OutgoingEncryptionMode = false;
        IsChangingSubscription = false;
    }

    public void ChangeSubscription(bool isChanging)
    {
        IsChangingSubscription = isChanging;
    }
}
