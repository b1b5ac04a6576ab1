/*
 * Implements the RSA wrapper over RSACng, passing each call straight through. The provider is
 * created with the requested key size, and ImportParameters later replaces its key. The boolean
 * padding flag is mapped to padding objects so callers see the same flag-based API as the other
 * wrapper.
 */
using System.Security.Cryptography;

namespace NorroTor.Infrastructure
{
    internal class RsaCngWrapper : IRsaWrapper
    {
        private readonly RSA _instance;

        public RsaCngWrapper(int keySizeInBits)
        {
            _instance = new RSACng(keySizeInBits);
        }

        public byte[] Encrypt(byte[] bytes, bool fOaep)
        {
            // true selects OAEP with SHA-1 and false selects PKCS#1 v1.5. Decrypt maps the flag
            // the same way, so the two stay compatible.
            return _instance.Encrypt(bytes, fOaep ? RSAEncryptionPadding.OaepSHA1 : RSAEncryptionPadding.Pkcs1);
        }

        public byte[] Decrypt(byte[] bytes, bool fOaep)
        {
            return _instance.Decrypt(bytes, fOaep ? RSAEncryptionPadding.OaepSHA1 : RSAEncryptionPadding.Pkcs1);
        }

        public RSAParameters ExportParameters(bool includePrivateParameters)
        {
            return _instance.ExportParameters(includePrivateParameters);
        }

        public void ImportParameters(RSAParameters rsaParameters)
        {
            _instance.ImportParameters(rsaParameters);
        }

        public byte[] SignData(byte[] bytes, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding)
        {
            return _instance.SignData(bytes, hashAlgorithm, padding);
        }

        public bool VerifyData(byte[] challenge, byte[] bytes, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding)
        {
            return _instance.VerifyData(challenge, bytes, hashAlgorithm, padding);
        }

        public void Dispose()
        {
            _instance.Dispose();
        }
    }
}
