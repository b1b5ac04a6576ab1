/*
 * A common RSA surface over two provider classes, so the extensions run on either one. Each
 * implementation owns its provider and releases it on Dispose.
 */
using System;
using System.Security.Cryptography;

namespace NorroTor.Infrastructure
{
    internal interface IRsaWrapper : IDisposable
    {
        byte[] Encrypt(byte[] bytes, bool fOaep);
        byte[] Decrypt(byte[] bytes, bool fOaep);
        RSAParameters ExportParameters(bool includePrivateParameters);
        void ImportParameters(RSAParameters rsaParameters);
        byte[] SignData(byte[] bytes, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding);
        bool VerifyData(byte[] challenge, byte[] bytes, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding);
    }
}
