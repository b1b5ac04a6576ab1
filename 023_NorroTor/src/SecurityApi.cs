/*
 * Main implementation of the API, driven by the config passed in. Symmetric keys come from PBKDF2
 * (Rfc2898DeriveBytes) over the given bytes and salt with the configured iteration count. The
 * shorter overloads fill in the key size and a fresh random salt from config. Key pairs come from
 * a fresh RSA wrapper. For() wraps bytes or text into a context that carries the config encoding
 * and this instance, which starts the extension chains.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using NorroTor.Infrastructure;

namespace NorroTor
{
    public class SecurityApi : ISecurityApi
    {
        public SecurityApiConfig Config { get; }

        public SecurityApi(SecurityApiConfig config)
        {
            // A null config is rejected here, so every later Config read can rely on it.
            Config = config ?? throw new ArgumentNullException(nameof(config));
        }

        public byte[] GenerateRandomBytes(int arraySize)
        {
            // The bytes come from a cryptographic random generator. arraySize 0 gives an empty
            // array, and a negative size makes the allocation throw.
            var rng = RandomNumberGenerator.Create();
            var buffer = new byte[arraySize];
            rng.GetBytes(buffer);
            return buffer;
        }

        /// <summary>
        /// Generates a symmetric key based on a plain element and a random salt. Uses the default of 256 bit key.
        /// </summary>
        /// <param name="basedOn"></param>
        /// <returns></returns>
        public SymmetricKey GenerateKey(byte[] basedOn)
        {
            return GenerateKey(
                Config.SymmetricKeySizeInBits,
                basedOn,
                GenerateRandomBytes(Config.SymmetricKeySaltSize));
        }

        /// <summary>
        /// Generates a symmetric key based on a plain element and a predefined salt. Uses the default of 256 bit key.
        /// </summary>
        /// <param name="basedOn">The key generation will be based on this array of bytes (e.g. a password)</param>
        /// <param name="salt">A predefined salt</param>
        /// <returns></returns>
        public SymmetricKey GenerateKey(byte[] basedOn, byte[] salt)
        {
            return GenerateKey(Config.SymmetricKeySizeInBits, basedOn, salt);
        }

        public SymmetricKey GenerateKey(int keySizeInBits, byte[] basedOn, byte[] salt)
        {
            // This constructor uses HMAC-SHA1, and a salt shorter than 8 bytes makes it throw.
            using (var rfc = new Rfc2898DeriveBytes(basedOn, salt, Config.SymmetricKeyGenerationIterationCount))
            {
                // Bits are converted to bytes, so 256 bits gives 32 bytes. The salt is returned so
                // the same key can be derived again.
                return new SymmetricKey(rfc.GetBytes(keySizeInBits / 8), salt);
            }
        }

        public RSAParameters GenerateKeyPair()
        {
            using (var rsa = RsaWrapperFactory.Create(Config.IsMonoRuntime, Config.AsymmetricKeySizeInBits))
            {
                // Private parameters are exported too, so the result holds both halves.
                // GetPublicKey and GetPrivateKey split them apart.
                return rsa.ExportParameters(true);
            }
        }

        public ISecurityApiContext For(byte[] buffer)
        {
            return new SecurityApiContext(buffer, Config.Encoding, this);
        }

        public ISecurityApiContext For(string buffer)
        {
            return new SecurityApiContext(Config.Encoding.GetBytes(buffer), Config.Encoding, this);
        }

        public byte[] ExportSymmetricKey(SymmetricKeyWithIv symmetricKey)
        {
            // The key length is written as decimal text, left-padded with spaces to four
            // characters, so 32 becomes "  32". ImportSymmetricKey reads exactly four bytes of it,
            // so lengths must stay within four digits.
            var keyLength = Config.Encoding.GetBytes(Convert.ToString(symmetricKey.Key.Length).PadLeft(4));

            var bufferSize = keyLength.Length + symmetricKey.Key.Length + symmetricKey.Iv.Length;
            var buffer = new byte[bufferSize];

            keyLength.CopyTo(buffer, 0);
            symmetricKey.Key.CopyTo(buffer, keyLength.Length);
            symmetricKey.Iv.CopyTo(buffer, keyLength.Length + symmetricKey.Key.Length);

            return buffer;
        }

        public SymmetricKeyWithIv ImportSymmetricKey(byte[] symmetricKeyArray)
        {
            // The first four bytes are the length text, and int.Parse accepts the leading spaces
            // the export adds.
            var keyLengthArray = new byte[4];
            Array.Copy(symmetricKeyArray, 0, keyLengthArray, 0, 4);
            var keyLength = int.Parse(Config.Encoding.GetString(keyLengthArray).TrimStart('0'));

            // Everything after the key is taken as the IV. A 32-byte key with a 16-byte IV gives a
            // 52-byte array: the key at bytes 4-35 and the IV at 36-51.
            var key = new SymmetricKeyWithIv
            {
                Key = new byte[keyLength],
                Iv = new byte[symmetricKeyArray.Length - keyLength - 4]
            };
            Array.Copy(symmetricKeyArray, 4, key.Key, 0, keyLength);
            Array.Copy(symmetricKeyArray, keyLength + 4, key.Iv, 0, key.Iv.Length);

            return key;
        }
    }
}
