// Stands in for the task manager's identity back end: accounts with PBKDF2 password hashes, HS256 JWT
// access tokens, refresh tokens, and the e-mail verification / password-restore codes (printed, not mailed).
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace TaskApiServer
{
    public class Account
    {
        public string UserId { get; set; }
        public string Email { get; set; }
        public byte[] Salt { get; set; }
        public byte[] Hash { get; set; }
        public bool EmailVerified { get; set; }
    }

    public class Auth
    {
        private const int Iterations = 100_000;
        private readonly byte[] _signingKey = RandomNumberGenerator.GetBytes(32);
        private readonly Dictionary<string, string> _refreshTokens = new();
        private readonly Dictionary<string, (string UserId, string Kind, DateTime Expires)> _codes = new();

        /// <summary>Accounts by lower-case e-mail.</summary>
        public Dictionary<string, Account> Accounts { get; } = new();

        /// <summary>Access-token lifetime; TASKS_API_TOKEN_SECONDS overrides the hour.</summary>
        public TimeSpan TokenLifetime { get; } = TimeSpan.FromSeconds(
            int.TryParse(Environment.GetEnvironmentVariable("TASKS_API_TOKEN_SECONDS"), out var seconds) ? seconds : 3600);

        public Account FindAccount(string email) =>
            email != null && Accounts.TryGetValue(email.Trim().ToLowerInvariant(), out var account) ? account : null;

        public Account AccountOf(string userId) => Accounts.Values.FirstOrDefault(a => a.UserId == userId);

        public void SetPassword(Account account, string password)
        {
            account.Salt = RandomNumberGenerator.GetBytes(16);
            account.Hash = Rfc2898DeriveBytes.Pbkdf2(password, account.Salt, Iterations, HashAlgorithmName.SHA256, 32);
        }

        public bool CheckPassword(Account account, string password) =>
            password != null && CryptographicOperations.FixedTimeEquals(account.Hash,
                Rfc2898DeriveBytes.Pbkdf2(password, account.Salt, Iterations, HashAlgorithmName.SHA256, 32));

        /// <summary>Claims read by the app: exp, email_verified; the server reads user_id.</summary>
        public string IssueToken(Account account)
        {
            var now = DateTimeOffset.UtcNow;
            var header = new JObject { ["alg"] = "HS256", ["typ"] = "JWT" };
            var payload = new JObject
            {
                ["iss"] = "TaskApiServer",
                ["sub"] = account.UserId,
                ["user_id"] = account.UserId,
                ["email"] = account.Email,
                ["email_verified"] = account.EmailVerified,
                ["iat"] = now.ToUnixTimeSeconds(),
                ["exp"] = now.Add(TokenLifetime).ToUnixTimeSeconds()
            };
            var unsigned = Encode(header) + "." + Encode(payload);
            return unsigned + "." + Base64Url.EncodeToString(HMACSHA256.HashData(_signingKey, Encoding.ASCII.GetBytes(unsigned)));
        }

        /// <summary>The user id of a well-signed, unexpired bearer token, else null.</summary>
        public string ValidateToken(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
            var parts = authorization.Substring(7).Trim().Split('.');
            if (parts.Length != 3) return null;
            try
            {
                var expected = HMACSHA256.HashData(_signingKey, Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]));
                if (!CryptographicOperations.FixedTimeEquals(expected, Base64Url.DecodeFromChars(parts[2]))) return null;
                var payload = JObject.Parse(Encoding.UTF8.GetString(Base64Url.DecodeFromChars(parts[1])));
                if ((long)payload["exp"] <= DateTimeOffset.UtcNow.ToUnixTimeSeconds()) return null;
                return (string)payload["user_id"];
            }
            catch (Exception e) when (e is FormatException || e is Newtonsoft.Json.JsonException || e is ArgumentException)
            {
                return null;
            }
        }

        public string IssueRefreshToken(string userId)
        {
            var token = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(32));
            _refreshTokens[token] = userId;
            return token;
        }

        public string UserOfRefreshToken(string token) =>
            token != null && _refreshTokens.TryGetValue(token, out var userId) ? userId : null;

        public void RevokeRefreshTokens(string userId)
        {
            foreach (var token in _refreshTokens.Where(e => e.Value == userId).Select(e => e.Key).ToList())
                _refreshTokens.Remove(token);
        }

        /// <summary>A one-hour, single-use code of the given kind ("verify" or "restore").</summary>
        public string NewCode(string userId, string kind)
        {
            var code = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(12));
            _codes[code] = (userId, kind, DateTime.UtcNow.AddHours(1));
            return code;
        }

        public string TakeCode(string code, string kind)
        {
            if (code == null || !_codes.TryGetValue(code, out var entry) || entry.Kind != kind) return null;
            _codes.Remove(code);
            return entry.Expires > DateTime.UtcNow ? entry.UserId : null;
        }

        private static string Encode(JObject json) =>
            Base64Url.EncodeToString(Encoding.UTF8.GetBytes(json.ToString(Newtonsoft.Json.Formatting.None)));
    }
}
