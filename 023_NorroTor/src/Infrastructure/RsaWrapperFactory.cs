/*
 * Chooses the provider wrapper from the Mono flag: the RSACryptoServiceProvider wrapper when true,
 * the RSACng wrapper otherwise.
 */
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;

namespace NorroTor.Infrastructure
{
    internal static class RsaWrapperFactory
    {
        internal static IRsaWrapper Create(bool isMono, int rsaSizeInBits)
        {
            return isMono ? new RsaMonoWrapper(rsaSizeInBits) : new RsaCngWrapper(rsaSizeInBits);
        }
    }
}
