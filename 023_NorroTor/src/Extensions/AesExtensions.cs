/*
 * Wraps AES in CBC mode with PKCS7 padding as chainable steps on a context. CreateAes builds the
 * configured Aes instance, and the encrypt and decrypt methods run the whole buffer through one
 * TransformFinalBlock call. Each returns a new context with the result, the same encoding and the
 * same API, and leaves the input context unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace NorroTor.Extensions
{
    public static class AesExtensions
    {
        internal static Aes CreateAes(byte[] key, byte[] iv)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Key = key;
            // With a null iv, the IV made by Aes.Create stays in place and is never handed back to
            // the caller.
            if (iv != null)
                aes.IV = iv;
            aes.Padding = PaddingMode.PKCS7;

            return aes;
        }

        public static SecurityApiContext EncryptAes(this ISecurityApiContext context, byte[] key, byte[] iv)
        {
            using (var aes = CreateAes(key, iv))
            {
                var cipher = aes.CreateEncryptor().TransformFinalBlock(context.Buffer, 0, context.Buffer.Length);

                return new SecurityApiContext(cipher, context.Encoding, context.Api);
            }
        }

        public static SecurityApiContext DecryptAes(this ISecurityApiContext context, byte[] key, byte[] iv)
        {
            using (var aes = CreateAes(key, iv))
            {
                var cipher = aes.CreateDecryptor().TransformFinalBlock(context.Buffer, 0, context.Buffer.Length);

                return new SecurityApiContext(cipher, context.Encoding, context.Api);
            }
        }
    }
}
