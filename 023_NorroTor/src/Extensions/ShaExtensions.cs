/*
 * Replaces a context's buffer with its 64-byte SHA-512 hash and keeps the encoding and API, so
 * further steps can be chained.
 */
using System.Security.Cryptography;

namespace NorroTor.Extensions
{
    public static class ShaExtensions
    {
        public static SecurityApiContext Sha512(this ISecurityApiContext context)
        {
            using (var sha = SHA512.Create())
            {
                return new SecurityApiContext(
                    sha.ComputeHash(
                        context.Buffer
                        ),
                    context.Encoding,
                    context.Api);
            }
        }
    }
}
