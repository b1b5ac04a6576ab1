/*
 * RSA operations and key packing for contexts. Encrypt, decrypt, sign and verify each create a
 * fresh wrapper through RsaWrapperFactory from the context's API config, import the given key, run
 * one operation and dispose the wrapper. Keys are packed as fixed-length concatenations sized for
 * a 2048-bit key. An older '#'-separated Base64 layout is read through SplitArray, and the import
 * methods choose between the two layouts by array length alone.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using NorroTor.Infrastructure;

namespace NorroTor.Extensions
{
    public static class RsaExtensions
    {
        /// <summary>
        /// Byte lengths of each RSAParameters field for a 2048-bit key with a 3-byte exponent. A
        /// private key packs to 256+128+128+3+128+256+128+128 = 1155 bytes, and a public key packs
        /// to 256+3 = 259 bytes.
        /// </summary>
        public const int
                    RSA_KEY_D_LENGTH = 256,
                    RSA_KEY_DP_LENGTH = 128,
                    RSA_KEY_DQ_LENGTH = 128,
                    RSA_KEY_EXPONENT_LENGTH = 3,
                    RSA_KEY_INVERSEQ_LENGTH = 128,
                    RSA_KEY_MODULUS_LENGTH = 256,
                    RSA_KEY_P_LENGTH = 128,
                    RSA_KEY_Q_LENGTH = 128;

        public static SecurityApiContext EncryptAsymmetric(this ISecurityApiContext context, RSAParameters key)
        {
            // The wrapper is created with the configured key size, and ImportParameters then
            // replaces its key with the supplied one.
            using (var rsa = RsaWrapperFactory.Create(context.Api.Config.IsMonoRuntime, context.Api.Config.AsymmetricKeySizeInBits))
            {
                rsa.ImportParameters(key);
                // AsymmetricUseOaep selects OAEP or PKCS#1 v1.5 padding, and decryption must use
                // the same setting. With a 2048-bit key and OAEP-SHA1, the buffer may hold at most
                // 256 - 42 = 214 bytes.
                var cipher = rsa.Encrypt(context.Buffer, context.Api.Config.AsymmetricUseOaep);

                return new SecurityApiContext(
                    cipher,
                    context.Encoding,
                    context.Api);
            }
        }

        public static SecurityApiContext DecryptAsymmetric(this ISecurityApiContext context, RSAParameters key)
        {
            using (var rsa = RsaWrapperFactory.Create(context.Api.Config.IsMonoRuntime, context.Api.Config.AsymmetricKeySizeInBits))
            {
                rsa.ImportParameters(key);
                // key must carry the private parameters, and Buffer must be a ciphertext made with
                // the same padding setting.
                var cipher = rsa.Decrypt(context.Buffer, context.Api.Config.AsymmetricUseOaep);

                return new SecurityApiContext(
                    cipher,
                    context.Encoding,
                    context.Api);
            }
        }

        public static SecurityApiContext SignAsymmetric(this ISecurityApiContext context, RSAParameters key)
        {
            using (var rsa = RsaWrapperFactory.Create(context.Api.Config.IsMonoRuntime, context.Api.Config.AsymmetricKeySizeInBits))
            {
                rsa.ImportParameters(key);
                // The buffer is hashed with SHA-512 and signed with PKCS#1 v1.5 padding.
                // VerifySignature uses the same pair, so the two must change together.
                var signature = rsa.SignData(context.Buffer, HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1);

                return new SecurityApiContext(
                    signature,
                    context.Encoding,
                    context.Api);
            }
        }

        public static bool VerifySignature(this ISecurityApiContext context, RSAParameters key, byte[] challenge)
        {
            using (var rsa = RsaWrapperFactory.Create(context.Api.Config.IsMonoRuntime, context.Api.Config.AsymmetricKeySizeInBits))
            {
                rsa.ImportParameters(key);
                // challenge is the signed data and context.Buffer is the signature, so the context
                // here wraps the signature, not the message.
                return rsa.VerifyData(challenge, context.Buffer, HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1);
            }
        }

        public static RSAParameters GetPublicKey(this RSAParameters parameters)
        {
            // Keeps only the modulus and exponent, which can encrypt and verify but not decrypt or
            // sign. The arrays are shared with parameters, not cloned.
            return new RSAParameters()
            {
                Modulus = parameters.Modulus,
                Exponent = parameters.Exponent
            };
        }

        public static RSAParameters GetPrivateKey(this RSAParameters parameters)
        {
            return new RSAParameters()
            {
                Exponent = parameters.Exponent,
                Modulus = parameters.Modulus,
                InverseQ = parameters.InverseQ,
                DQ = parameters.DQ,
                DP = parameters.DP,
                D = parameters.D,
                Q = parameters.Q,
                P = parameters.P
            };
        }

        public static byte[] ExportPublicKey(this RSAParameters parameters)
        {
            // The modulus fills bytes 0-255 and the exponent bytes 256-258. A field longer than
            // its slot makes CopyTo throw. A shorter field leaves zero bytes that ImportPublicKey
            // reads back as part of the value.
            var bytes = new byte[RSA_KEY_MODULUS_LENGTH + RSA_KEY_EXPONENT_LENGTH];
            parameters.Modulus.CopyTo(bytes, 0);
            parameters.Exponent.CopyTo(bytes, RSA_KEY_MODULUS_LENGTH);

            return bytes;
        }

        public static RSAParameters ImportPublicKey(this byte[] publicKeyArray)
        {
            var pubKey = new RSAParameters()
            {
                Modulus = new byte[RSA_KEY_MODULUS_LENGTH],
                Exponent = new byte[RSA_KEY_EXPONENT_LENGTH]
            };

            // This is still under support, don't use it if security is an issue!
            if (publicKeyArray.Length > (RSA_KEY_MODULUS_LENGTH + RSA_KEY_EXPONENT_LENGTH))
            {
                // The default config supplies UTF-8 for the Base64 decoding below.
                var api = new SecurityApi(new SecurityApiConfig(false));

                // Arrays longer than 259 bytes are taken to be Base64 modulus, '#', Base64
                // exponent. Base64 has no '#' character, so that form splits into exactly two
                // parts.
                var parameters = SplitArray(publicKeyArray, new[] { Convert.ToByte('#') });
                if (parameters.Length != 2)
                {
                    throw new ArgumentException(
                        "Can't construct a public key from this byte array. This array doesn't have the right amount of parameters!");
                }

                pubKey.Modulus = api.For(parameters[0]).DecodeBase64().Buffer;
                pubKey.Exponent = api.For(parameters[1]).DecodeBase64().Buffer;
            }
            else
            {
                // Arrays of 259 bytes or fewer use the fixed layout. A shorter array makes
                // Array.Copy throw, because all 259 bytes are read.
                Array.Copy(publicKeyArray, 0, pubKey.Modulus, 0, RSA_KEY_MODULUS_LENGTH);
                Array.Copy(publicKeyArray, RSA_KEY_MODULUS_LENGTH, pubKey.Exponent, 0, RSA_KEY_EXPONENT_LENGTH);
            }

            return pubKey;
        }

        public static byte[] ExportPrivateKey(this RSAParameters parameters)
        {
            // Slots go in the order D, DP, DQ, Exponent, InverseQ, Modulus, P, Q, which differs
            // from the public-key order. ImportPrivateKey reads them back at the same offsets.
            var array = new byte[RSA_KEY_D_LENGTH +
                                 RSA_KEY_DP_LENGTH +
                                 RSA_KEY_DQ_LENGTH +
                                 RSA_KEY_EXPONENT_LENGTH +
                                 RSA_KEY_INVERSEQ_LENGTH +
                                 RSA_KEY_MODULUS_LENGTH +
                                 RSA_KEY_P_LENGTH +
                                 RSA_KEY_Q_LENGTH];

            parameters.D.CopyTo(array, 0);
            parameters.DP.CopyTo(array, RSA_KEY_D_LENGTH);
            parameters.DQ.CopyTo(array, RSA_KEY_D_LENGTH + RSA_KEY_DP_LENGTH);
            parameters.Exponent.CopyTo(array, RSA_KEY_D_LENGTH + RSA_KEY_DP_LENGTH + RSA_KEY_DQ_LENGTH);
            parameters.InverseQ.CopyTo(array,
                RSA_KEY_D_LENGTH + RSA_KEY_DP_LENGTH + RSA_KEY_DQ_LENGTH + RSA_KEY_EXPONENT_LENGTH);
            parameters.Modulus.CopyTo(array,
                RSA_KEY_D_LENGTH +
                RSA_KEY_DP_LENGTH +
                RSA_KEY_DQ_LENGTH +
                RSA_KEY_EXPONENT_LENGTH +
                RSA_KEY_INVERSEQ_LENGTH);
            parameters.P.CopyTo(array,
                RSA_KEY_D_LENGTH +
                RSA_KEY_DP_LENGTH +
                RSA_KEY_DQ_LENGTH +
                RSA_KEY_EXPONENT_LENGTH +
                RSA_KEY_INVERSEQ_LENGTH +
                RSA_KEY_MODULUS_LENGTH);
            parameters.Q.CopyTo(array,
                RSA_KEY_D_LENGTH +
                RSA_KEY_DP_LENGTH +
                RSA_KEY_DQ_LENGTH +
                RSA_KEY_EXPONENT_LENGTH +
                RSA_KEY_INVERSEQ_LENGTH +
                RSA_KEY_MODULUS_LENGTH +
                RSA_KEY_P_LENGTH);

            return array;
        }

        public static RSAParameters ImportPrivateKey(this byte[] privateKeyArray)
        {
            // Any length other than 1155 goes to the '#'-separated reader, which throws unless it
            // finds eight parts.
            if (privateKeyArray.Length != (RSA_KEY_D_LENGTH +
                                           RSA_KEY_DP_LENGTH +
                                           RSA_KEY_DQ_LENGTH +
                                           RSA_KEY_EXPONENT_LENGTH +
                                           RSA_KEY_INVERSEQ_LENGTH +
                                           RSA_KEY_MODULUS_LENGTH +
                                           RSA_KEY_P_LENGTH +
                                           RSA_KEY_Q_LENGTH))
                return OldPrivateKeyToNew(privateKeyArray);

            var privKey = new RSAParameters
            {
                D = new byte[RSA_KEY_D_LENGTH],
                DP = new byte[RSA_KEY_DP_LENGTH],
                DQ = new byte[RSA_KEY_DQ_LENGTH],
                Exponent = new byte[RSA_KEY_EXPONENT_LENGTH],
                InverseQ = new byte[RSA_KEY_INVERSEQ_LENGTH],
                Modulus = new byte[RSA_KEY_MODULUS_LENGTH],
                P = new byte[RSA_KEY_P_LENGTH],
                Q = new byte[RSA_KEY_Q_LENGTH]
            };

            Array.Copy(privateKeyArray, 0, privKey.D, 0, RSA_KEY_D_LENGTH);
            // These literal offsets are running sums of the length constants: 256 = D, 384 = +DP,
            // 512 = +DQ, 515 = +Exponent, 643 = +InverseQ, 899 = +Modulus, 1027 = +P. They must
            // change together with the constants.
            Array.Copy(privateKeyArray, 256, privKey.DP, 0, RSA_KEY_DP_LENGTH);
            Array.Copy(privateKeyArray, 384, privKey.DQ, 0, RSA_KEY_DQ_LENGTH);
            Array.Copy(privateKeyArray, 512, privKey.Exponent, 0, RSA_KEY_EXPONENT_LENGTH);
            Array.Copy(privateKeyArray, 515, privKey.InverseQ, 0, RSA_KEY_INVERSEQ_LENGTH);
            Array.Copy(privateKeyArray, 643, privKey.Modulus, 0, RSA_KEY_MODULUS_LENGTH);
            Array.Copy(privateKeyArray, 899, privKey.P, 0, RSA_KEY_P_LENGTH);
            Array.Copy(privateKeyArray, 1027, privKey.Q, 0, RSA_KEY_Q_LENGTH);

            return privKey;
        }

        private static RSAParameters OldPrivateKeyToNew(byte[] privateKeyArray)
        {
            // The older form has eight Base64 fields joined by '#', in the order modulus,
            // exponent, D, P, Q, DP, DQ, InverseQ.
            var parameters = SplitArray(privateKeyArray, new[] {Convert.ToByte('#')});
            if (parameters.Length != 8)
            {
                throw new ArgumentException(
                    "Can't construct a private key from this byte array. The array doesn't have the right amount of parameters!");
            }

            var api = new SecurityApi(new SecurityApiConfig(false));
            return new RSAParameters
            {
                Modulus = api.For(parameters[0]).DecodeBase64().Buffer,
                Exponent = api.For(parameters[1]).DecodeBase64().Buffer,
                D = api.For(parameters[2]).DecodeBase64().Buffer,
                P = api.For(parameters[3]).DecodeBase64().Buffer,
                Q = api.For(parameters[4]).DecodeBase64().Buffer,
                DP = api.For(parameters[5]).DecodeBase64().Buffer,
                DQ = api.For(parameters[6]).DecodeBase64().Buffer,
                InverseQ = api.For(parameters[7]).DecodeBase64().Buffer
            };
        }

        /// <summary>
        /// Splits source at each non-overlapping match of seperator, scanning left to right, and
        /// returns one more piece than the number of matches. Adjacent or edge separators give
        /// empty pieces: splitting "a##b" on '#' gives "a", "" and "b". An empty source gives one
        /// empty piece.
        /// </summary>
        public static byte[][] SplitArray(byte[] source, byte[] seperator)
        {
            var results = new List<byte[]>();

            var lastSplit = 0;
            for (var i = 0; i < source.Length; i++)
            {
                if (Equals(source, seperator, i))
                {
                    var buffer = new byte[i - lastSplit];
                    Array.Copy(source, lastSplit, buffer, 0, buffer.Length);
                    results.Add(buffer);

                    // The whole separator is skipped so its bytes cannot start another match. The
                    // loop's own increment adds the last 1.
                    lastSplit = i + seperator.Length;
                    i += seperator.Length - 1;
                }
            }

            var lastBuffer = new byte[source.Length - lastSplit];
            Array.Copy(source, lastSplit, lastBuffer, 0, lastBuffer.Length);
            results.Add(lastBuffer);

            return results.ToArray();
        }

        /// <summary>
        /// Tests whether separator occurs in source starting at index. A match that would run past
        /// the end of source counts as no match.
        /// </summary>
        private static bool Equals(byte[] source, byte[] separator, int index)
        {
            for (var i = 0; i < separator.Length; ++i)
            {
                if (index + i >= source.Length || source[index + i] != separator[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Decodes the string with default UTF-8 settings and calls the key old when the decoded
        /// bytes exceed 259. This is the same test ImportPublicKey uses to pick its '#'-separated
        /// branch. Invalid Base64 makes FromBase64String throw a FormatException.
        /// </summary>
        public static bool IsOldPublicKey(string publicKey)
        {
            var api = new SecurityApi(new SecurityApiConfig(false));
            var dePubKey = Base64Extensions.DecodeBase64(api.For(publicKey)).Buffer;

            return dePubKey.Length > (RSA_KEY_MODULUS_LENGTH + RSA_KEY_EXPONENT_LENGTH);
        }
    }
}
