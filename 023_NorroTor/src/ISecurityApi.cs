/*
 * Contract for the entry point. It covers random bytes, password-based symmetric key derivation,
 * RSA key-pair generation, wrapping data into contexts for chained steps, and packing a key with
 * its IV into one byte array and back.
 */
using System.Security.Cryptography;

namespace NorroTor
{
    public interface ISecurityApi
    {
        SecurityApiConfig Config { get; }

        byte[] GenerateRandomBytes(int arraySize);

        SymmetricKey GenerateKey(byte[] basedOn);
        SymmetricKey GenerateKey(byte[] basedOn, byte[] salt);
        SymmetricKey GenerateKey(int keySize, byte[] basedOn, byte[] salt);

        RSAParameters GenerateKeyPair();

        ISecurityApiContext For(byte[] buffer);
        ISecurityApiContext For(string buffer);

        byte[] ExportSymmetricKey(SymmetricKeyWithIv symmetricKey);
        SymmetricKeyWithIv ImportSymmetricKey(byte[] symmetricKeyArray);
    }
}
