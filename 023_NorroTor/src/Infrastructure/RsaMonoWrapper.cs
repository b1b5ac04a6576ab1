/*
 * Implements the RSA wrapper over RSACryptoServiceProvider, the provider used when the config's
 * Mono flag is set. Encrypt and decrypt pass the boolean OAEP flag straight to the provider, where
 * it means OAEP with SHA-1 or PKCS#1 v1.5, matching the CNG wrapper. Signing and verifying accept
 * only PKCS#1 padding and throw NotSupportedException for anything else before the provider is
 * used.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;

namespace NorroTor.Infrastructure
{
    internal class RsaMonoWrapper : IRsaWrapper
    {
        private readonly RSACryptoServiceProvider _instance;

        public RsaMonoWrapper(int rsaKeySizeInBits)
        {
            if (typeof(RSACryptoServiceProvider) == null)
            {
                throw new InvalidOperationException(
                    "Type not found: System.Security.Cryptography.RSACryptoServiceProvider");
            }

            _instance = new RSACryptoServiceProvider(rsaKeySizeInBits);

            if (_instance == null)
            {
                throw new InvalidOperationException(
                    "Couldn't create an instance of System.Security.Cryptography.RSACryptoServiceProvider: type not found!");
            }
        }

        public byte[] Encrypt(byte[] bytes, bool fOaep)
        {
            return _instance.Encrypt(bytes, fOaep);
        }

        public byte[] Decrypt(byte[] bytes, bool fOaep)
        {
            return _instance.Decrypt(bytes, fOaep);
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
            // RSASignaturePadding compares by mode, so only Pkcs1 passes and Pss is rejected.
            if (padding != RSASignaturePadding.Pkcs1)
            {
                throw new NotSupportedException($"Currently unsupported: {padding.Mode}");
            }

            return _instance.SignData(bytes, hashAlgorithm, padding);
        }

        public bool VerifyData(byte[] challenge, byte[] bytes, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding)
        {
            if (padding != RSASignaturePadding.Pkcs1)
            {
                throw new NotSupportedException($"Currently unsupported: {padding.Mode}");
            }

            // Uses the overload that takes the hash name as a string: challenge is the data and
            // bytes is the signature. For the SHA-512 calls in RsaExtensions, the name is
            // "SHA512".
            return _instance.VerifyData(challenge, hashAlgorithm.Name, bytes);
        }

        public void Dispose()
        {
            _instance.Dispose();
        }
    }
}
