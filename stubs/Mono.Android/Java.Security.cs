// Stand-in for Mono.Android's key store and cipher types (Java.Security, Javax.Crypto,
// Android.Security.Keystore): an in-process "AndroidKeyStore" holding AES keys, and AES ciphers over
// System.Security.Cryptography.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Java.Security
{
    public interface IKey : Android.Runtime.IJavaObject
    {
        string Algorithm { get; }
    }

    public sealed class KeyStore : Java.Lang.Object
    {
        /// <summary>
        /// Keys here last only as long as the process, unlike the platform's AndroidKeyStore, which
        /// keeps them across restarts.
        /// </summary>
        static readonly Dictionary<string, IKey> androidKeys = new Dictionary<string, IKey>();
        KeyStore() { }
        public static KeyStore GetInstance(string type) => type == "AndroidKeyStore" ? new KeyStore() : throw new KeyStoreException(type + " not found");
        /// <summary>
        /// Load does nothing, and the methods below work without it; on the platform they throw
        /// KeyStoreException until the store is loaded.
        /// </summary>
        public void Load(Javax.Crypto.IKeyStoreLoadStoreParameter param) { }
        public bool IsKeyEntry(string alias) { lock (androidKeys) return androidKeys.ContainsKey(alias); }
        public bool ContainsAlias(string alias) => IsKeyEntry(alias);
        public IKey GetKey(string alias, char[] password) { lock (androidKeys) return androidKeys.TryGetValue(alias, out var k) ? k : null; }
        public void DeleteEntry(string alias) { lock (androidKeys) androidKeys.Remove(alias); }
        internal static void Store(string alias, IKey key) { lock (androidKeys) androidKeys[alias] = key; }
    }

    public class KeyStoreException : GeneralSecurityException
    {
        public KeyStoreException(string message) : base(message) { }
    }
}

namespace Javax.Crypto
{
    public interface IKeyStoreLoadStoreParameter : Android.Runtime.IJavaObject { }

    public interface ISecretKey : Java.Security.IKey { }

    sealed class SecretKey : Java.Lang.Object, ISecretKey
    {
        public SecretKey(byte[] bytes) { Bytes = bytes; }
        public byte[] Bytes { get; }
        public string Algorithm => "AES";
    }

    public enum CipherMode { EncryptMode = 1, DecryptMode = 2 }

    public sealed class KeyGenerator : Java.Lang.Object
    {
        Android.Security.Keystore.KeyGenParameterSpec spec;
        KeyGenerator() { }
        public static KeyGenerator GetInstance(string algorithm, string provider)
            => algorithm == Android.Security.Keystore.KeyProperties.KeyAlgorithmAes ? new KeyGenerator() : throw new Java.Security.GeneralSecurityException(algorithm);
        public void Init(Java.Security.Spec.IAlgorithmParameterSpec parameters) => spec = (Android.Security.Keystore.KeyGenParameterSpec)parameters;
        public ISecretKey GenerateKey()
        {
            var key = new SecretKey(RandomNumberGenerator.GetBytes(32));
            if (spec != null) Java.Security.KeyStore.Store(spec.KeystoreAlias, key);
            return key;
        }
    }

    /// <summary>AES in CBC mode with PKCS#7 padding; a fresh IV is drawn when a cipher is set to encrypt.</summary>
    public class Cipher : Java.Lang.Object
    {
        readonly string transformation;
        CipherMode mode;
        byte[] key;
        Cipher(string transformation) { this.transformation = transformation; }

        /// <summary>
        /// Only this exact transformation is accepted, and a refusal throws the base
        /// GeneralSecurityException, where the platform offers many transformations and throws
        /// NoSuchAlgorithmException or NoSuchPaddingException.
        /// </summary>
        public static Cipher GetInstance(string transformation)
            => transformation == "AES/CBC/PKCS7Padding" ? new Cipher(transformation) : throw new Java.Security.GeneralSecurityException(transformation + " not supported");

        public byte[] GetIV() => IV;
        public byte[] IV { get; private set; }

        public void Init(CipherMode opmode, Java.Security.IKey key)
        {
            mode = opmode;
            this.key = ((SecretKey)key).Bytes;
            if (opmode == CipherMode.EncryptMode) IV = RandomNumberGenerator.GetBytes(16);
        }

        public void Init(CipherMode opmode, Java.Security.IKey key, Java.Security.Spec.IAlgorithmParameterSpec spec)
        {
            Init(opmode, key);
            IV = ((IvParameterSpec)spec).GetIV();
        }

        public byte[] DoFinal(byte[] input)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            try
            {
                return mode == CipherMode.EncryptMode ? aes.EncryptCbc(input, IV, PaddingMode.PKCS7) : aes.DecryptCbc(input, IV, PaddingMode.PKCS7);
            }
            catch (CryptographicException e)
            {
                throw new BadPaddingException(e.Message);
            }
        }
    }

    public class IvParameterSpec : Java.Lang.Object, Java.Security.Spec.IAlgorithmParameterSpec
    {
        readonly byte[] iv;
        public IvParameterSpec(byte[] iv) { this.iv = iv; }
        public byte[] GetIV() => iv;
    }
}

namespace Java.Security.Spec
{
    public interface IAlgorithmParameterSpec : Android.Runtime.IJavaObject { }
}

namespace Android.Security.Keystore
{
    [Flags]
    public enum KeyStorePurpose { Encrypt = 1, Decrypt = 2, Sign = 4, Verify = 8 }

    public static class KeyProperties
    {
        public const string KeyAlgorithmAes = "AES";
        public const string BlockModeCbc = "CBC";
        public const string EncryptionPaddingPkcs7 = "PKCS7Padding";
    }

    public sealed class KeyGenParameterSpec : Java.Lang.Object, Java.Security.Spec.IAlgorithmParameterSpec
    {
        KeyGenParameterSpec(string alias) { KeystoreAlias = alias; }
        public string KeystoreAlias { get; }
        public bool IsUserAuthenticationRequired { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly KeyGenParameterSpec spec;
            public Builder(string keystoreAlias, KeyStorePurpose purposes) { spec = new KeyGenParameterSpec(keystoreAlias); }
            /// <summary>
            /// Block modes, paddings and purposes are dropped and user authentication is never
            /// checked, whereas the platform refuses a cipher the key was not generated for or not
            /// yet authenticated to use.
            /// </summary>
            public Builder SetBlockModes(params string[] blockModes) => this;
            public Builder SetEncryptionPaddings(params string[] paddings) => this;
            public Builder SetUserAuthenticationRequired(bool required) { spec.IsUserAuthenticationRequired = required; return this; }
            public KeyGenParameterSpec Build() => spec;
        }
    }
}
