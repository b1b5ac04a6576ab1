using System;
using System.Security.Cryptography;
using System.Text;

namespace MobileApp.Helpers
{
    public static class CryptoHelper
    {
        /// <summary>
        /// The key the panel server encrypts the values it adds to its replies with (the last part of
        /// the login token: its software version). It is the server's secret, given to the app in the
        /// PANEL_SERVER_KEY environment variable; without it nothing can be decrypted.
        /// </summary>
        public const string ServerKeyVariable = "PANEL_SERVER_KEY";

        /// <summary>
        /// Decrypts a "combined" value: base64url of the 16-byte IV followed by the AES-256-CBC
        /// ciphertext, under the SHA-256 of the server key. Gives null when there is no key or the
        /// value does not decrypt.
        /// </summary>
        public static string DecryptCombined(string combined)
        {
            var secret = Environment.GetEnvironmentVariable(ServerKeyVariable);
            if (string.IsNullOrEmpty(secret) || string.IsNullOrEmpty(combined))
                return null;
            try
            {
                var data = Convert.FromBase64String(combined.Replace('-', '+').Replace('_', '/').PadRight(combined.Length + (4 - combined.Length % 4) % 4, '='));
                using (var aes = Aes.Create())
                {
                    aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(secret));
                    var iv = new byte[16];
                    Array.Copy(data, iv, 16);
                    return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), iv));
                }
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
            {
                return null;
            }
        }
    }
}
