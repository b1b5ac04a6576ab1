/*
 * Declares per-session state: an identifier, keys and flags, each read through a property and
 * written through a matching setter method.
 */
namespace DrameLix.Session;

public interface ISession
{
    string SessionId { get; }
    
    byte[] EncryptionKey { get; }

    /// <summary>
    /// Encryption is switched separately for the outgoing and incoming directions.
    /// </summary>
    bool OutgoingEncryptionMode { get; }
    bool IncomingEncryptionMode { get; }

    byte[] EndpointKey { get; }

    bool EndpointMode { get; }

    bool IsChangingSubscription { get; }

    void SetSessionId(string sessionId);
    void SetEncryptionKey(byte[] key);
    
    void SetOutgoingEncryptionMode(bool enabled);
    void SetIncomingEncryptionMode(bool enabled);

    void SetEndpointKey(byte[] key);

    void SetEndpointMode(bool enabled);

    void Reset();

    void ChangeSubscription(bool isChanging);
}
