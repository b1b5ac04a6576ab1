using System.Security.Cryptography;
using NorroTor;

namespace MobileApp.Shared.Processors;

/// <summary>
/// Makes the RSA key pair of a new installation. Making one takes a while, so PreLoad starts it in
/// the background and GetKeyPair waits for that one; each pair is handed out once.
/// </summary>
public class KeyPairProcessor(ISecurityApi securityApi) : IKeyPairProcessor
{
    private readonly object _lock = new();
    private Task<RSAParameters> _pending;

    public RSAParameters GetKeyPair()
    {
        Task<RSAParameters> pending;
        lock (_lock)
        {
            pending = _pending ?? Task.Run(securityApi.GenerateKeyPair);
            _pending = null;
        }

        return pending.GetAwaiter().GetResult();
    }

    public void PreLoad()
    {
        lock (_lock)
        {
            _pending ??= Task.Run(securityApi.GenerateKeyPair);
        }
    }
}
