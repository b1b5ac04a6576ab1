/*
 * Gets RSA key parameters through GetKeyPair, with PreLoad as a separate call.
 */
using System.Security.Cryptography;

namespace MobileApp.Shared.Processors
{
    public interface IKeyPairProcessor
    {
        RSAParameters GetKeyPair();
        void PreLoad();
    }
}
