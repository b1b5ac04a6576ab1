/*
 * Holds the settings that SecurityApi and the extensions read: PBKDF2 iteration count, symmetric
 * key size and salt length, RSA key size, OAEP choice, text encoding, and the fixed Mono flag that
 * picks the RSA provider. The constructor applies the defaults, and every setting except the Mono
 * flag can be changed afterwards. The fixed key layout in RsaExtensions assumes the 2048-bit
 * default.
 */
using System.Text;

namespace NorroTor
{
    public class SecurityApiConfig
    {
        private const int
            DEFAULT_SYMMETRIC_KEY_GENERATION_ITERATION_COUNT = 10000,
            DEFAULT_SYMMETRIC_KEY_SIZE_IN_BITS = 256,
            DEFAULT_SYMMETRIC_KEY_SALT_SIZE = 32,
            DEFAULT_ASYMMETRIC_KEY_SIZE_IN_BITS = 2048;

        private static readonly Encoding DefaultEncoding = Encoding.UTF8;

        public int SymmetricKeyGenerationIterationCount { get; set; }
        public int SymmetricKeySizeInBits { get; set; }
        public int SymmetricKeySaltSize { get; set; }
        public int AsymmetricKeySizeInBits { get; set; }
        public bool AsymmetricUseOaep { get; set; }
        public Encoding Encoding { get; set; }
        public bool IsMonoRuntime { get; }

        public SecurityApiConfig(bool isMonoRuntime)
        {
            IsMonoRuntime = isMonoRuntime;
            SymmetricKeyGenerationIterationCount = DEFAULT_SYMMETRIC_KEY_GENERATION_ITERATION_COUNT;
            SymmetricKeySizeInBits = DEFAULT_SYMMETRIC_KEY_SIZE_IN_BITS;
            SymmetricKeySaltSize = DEFAULT_SYMMETRIC_KEY_SALT_SIZE;
            AsymmetricKeySizeInBits = DEFAULT_ASYMMETRIC_KEY_SIZE_IN_BITS;
            AsymmetricUseOaep = true;
            Encoding = DefaultEncoding;
        }
    }
}
