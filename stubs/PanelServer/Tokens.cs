// Stands in for the panel server's sign-in: engineers with PBKDF2 password hashes, HS256 JWTs with an "exp" claim,
// and the server's software version that the log-in reply adds to the token as a fourth part, AES-256-CBC under the
// SHA-256 of PANEL_SERVER_KEY (base64url of the IV and the ciphertext). Without PANEL_SERVER_KEY the version is
// encrypted under a key made at start, which no app holds.
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace PanelServer
{
    public class Engineer
    {
        public string Login { get; set; }
        public string Name { get; set; }
        public byte[] Salt { get; set; }
        public byte[] Hash { get; set; }
    }

    public class Tokens
    {
        private const int Iterations = 100_000;

        /// <summary>The software version of this server, sent encrypted with each token.</summary>
        public const int SoftwareVersion = 3;

        /// <summary>How long a token holds.</summary>
        public static readonly TimeSpan Lifetime = TimeSpan.FromHours(12);

        private readonly byte[] _signingKey = RandomNumberGenerator.GetBytes(32);
        private readonly byte[] _versionKey;

        public Tokens(string serverKey)
        {
            _versionKey = string.IsNullOrEmpty(serverKey) ? RandomNumberGenerator.GetBytes(32) : SHA256.HashData(Encoding.UTF8.GetBytes(serverKey));
        }

        public static Engineer NewEngineer(string login, string name, string password)
        {
            var engineer = new Engineer { Login = login, Name = name, Salt = RandomNumberGenerator.GetBytes(16) };
            engineer.Hash = Rfc2898DeriveBytes.Pbkdf2(password, engineer.Salt, Iterations, HashAlgorithmName.SHA256, 32);
            return engineer;
        }

        public static bool CheckPassword(Engineer engineer, string password) =>
            password != null && CryptographicOperations.FixedTimeEquals(engineer.Hash,
                Rfc2898DeriveBytes.Pbkdf2(password, engineer.Salt, Iterations, HashAlgorithmName.SHA256, 32));

        /// <summary>The log-in reply's token: header.payload.signature.version.</summary>
        public string Issue(Engineer engineer)
        {
            var payload = new JsonObject
            {
                ["sub"] = engineer.Login,
                ["name"] = engineer.Name,
                ["iat"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["exp"] = DateTimeOffset.UtcNow.Add(Lifetime).ToUnixTimeSeconds()
            };
            var unsigned = Encode("{\"alg\":\"HS256\",\"typ\":\"JWT\"}") + "." + Encode(payload.ToJsonString());
            return unsigned + "." + Base64Url.EncodeToString(HMACSHA256.HashData(_signingKey, Encoding.ASCII.GetBytes(unsigned)))
                + "." + EncryptVersion();
        }

        /// <summary>The login of a well-signed, unexpired "Bearer" token, else null.</summary>
        public string Validate(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                return null;
            var parts = authorization.Substring(7).Trim().Split('.');
            if (parts.Length != 3)
                return null;
            try
            {
                var expected = HMACSHA256.HashData(_signingKey, Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]));
                if (!CryptographicOperations.FixedTimeEquals(expected, Base64Url.DecodeFromChars(parts[2])))
                    return null;
                var payload = JsonNode.Parse(Encoding.UTF8.GetString(Base64Url.DecodeFromChars(parts[1])));
                return (long)payload["exp"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? (string)payload["sub"] : null;
            }
            catch (Exception e) when (e is FormatException || e is System.Text.Json.JsonException || e is InvalidOperationException)
            {
                return null;
            }
        }

        private string EncryptVersion()
        {
            using var aes = Aes.Create();
            aes.Key = _versionKey;
            var iv = RandomNumberGenerator.GetBytes(16);
            return Base64Url.EncodeToString(iv.Concat(aes.EncryptCbc(Encoding.UTF8.GetBytes(SoftwareVersion.ToString()), iv)).ToArray());
        }

        private static string Encode(string json) => Base64Url.EncodeToString(Encoding.UTF8.GetBytes(json));
    }
}
