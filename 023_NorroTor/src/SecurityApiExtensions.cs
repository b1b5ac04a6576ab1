using System;
using System.Security.Cryptography;
using System.Text;

namespace NorroTor
{
    public static class SecurityApiExtensions
    {
        /// <summary>
        /// Generates a symmetric key based on a plain element and a random salt. Uses the default of 256 bit key.
        /// </summary>
        /// <param name="api"></param>
        /// <param name="basedOn"></param>
        /// <returns></returns>
        public static SymmetricKey GenerateKey(this ISecurityApi api, string basedOn)
        {
            return api.GenerateKey(api.Config.Encoding.GetBytes(basedOn));
        }

        /// <summary>
        /// Generates a symmetric key based on a plain element and a predefined salt. Uses the default of 256 bit key.
        /// </summary>
        /// <param name="api"></param>
        /// <param name="basedOn">The key generation will be based on this array of bytes (e.g. a password)</param>
        /// <param name="salt">A predefined salt</param>
        /// <returns></returns>
        public static SymmetricKey GenerateKey(this ISecurityApi api, string basedOn, byte[] salt)
        {
            return api.GenerateKey(api.Config.Encoding.GetBytes(basedOn), salt);
        }

        /// <summary>
        /// Generates a symmetric key based on a password and a random salt. Uses the default of 256 bit key.
        /// </summary>
        /// <param name="api"></param>
        /// <param name="password"></param>
        /// <param name="encodeHashedPasswordBase64">Should the hashed password be encoded as Base64 before using it for key generation? This makes the key more portable.</param>
        /// <returns></returns>
        public static SymmetricKeyWithSaltAndIv GenerateTransmissionKeyBasedOn(
            this ISecurityApi api,
            string password,
            bool encodeHashedPasswordBase64 = false)
        {
            var salt = api.GenerateRandomBytes(api.Config.SymmetricKeySaltSize);
            var hashP = GetHashedPassword(password, encodeHashedPasswordBase64);
            byte[] iv;

            // RijndaelManaged is used only to produce a random IV. Its default 128-bit block gives
            // a 16-byte IV, which suits AES.
            using (var rjndl = new RijndaelManaged())
            {
                rjndl.GenerateIV();
                iv = rjndl.IV;
            }

            var key = api.GenerateKey(hashP, salt);
            return new SymmetricKeyWithSaltAndIv
            {
                Key = key.Key,
                Salt = key.Salt,
                Iv = iv
            };
        }

        /// <summary>
        /// This overload gives no way to set encodeHashedPasswordBase64, so the raw hash is always
        /// used. Keys therefore match only those built with that flag false.
        /// </summary>
        public static SymmetricKeyWithSaltAndIv GenerateTransmissionKeyWithSaltAndIvBasedOn(this ISecurityApi api,
            string password, string saltBase64,
            string ivBase64)
        {
            var salt = Convert.FromBase64String(saltBase64);
            var iv = Convert.FromBase64String(ivBase64);
            return GenerateTransmissionKeyWithSaltAndIvBasedOn(api, password, salt, iv);
        }

        /// <summary>
        /// Generates a symmetric key based on a password, a predefined salt and a predefined IV.
        /// </summary>
        /// <param name="api"></param>
        /// <param name="password"></param>
        /// <param name="salt"></param>
        /// <param name="iv"></param>
        /// <param name="encodeHashedPasswordBase64">Should the hashed password be encoded as Base64 before using it for key generation? This makes the key more portable.</param>
        /// <returns></returns>
        public static SymmetricKeyWithSaltAndIv GenerateTransmissionKeyWithSaltAndIvBasedOn(this ISecurityApi api,
            string password, byte[] salt,
            byte[] iv, bool encodeHashedPasswordBase64 = false)
        {
            var hashP = GetHashedPassword(password, encodeHashedPasswordBase64);

            var key = api.GenerateKey(hashP, salt);
            return new SymmetricKeyWithSaltAndIv(key.Key, salt, iv);
        }

        /// <summary>
        /// hashPassword defaults to true. Base64 encoding of the hash is always off on this path.
        /// </summary>
        public static SymmetricKeyWithIv GenerateTransmissionKeyBasedOn(
            this ISecurityApi api,
            string password,
            string saltBase64,
            string ivBase64,
            bool hashPassword = true)
        {
            var salt = Convert.FromBase64String(saltBase64);
            var iv = Convert.FromBase64String(ivBase64);
            return GenerateTransmissionKeyBasedOn(api, password, salt, iv, hashPassword: hashPassword);
        }

        public static SymmetricKeyWithIv GenerateTransmissionKeyBasedOn(
            this ISecurityApi api,
            string password,
            byte[] salt,
            byte[] iv,
            bool encodeHashedPasswordBase64 = false, 
            bool hashPassword = true)
        {
            var hashP = GetHashedPassword(password, encodeHashedPasswordBase64);

            // When hashPassword is false, the password goes through GenerateKey with
            // Config.Encoding. The hash path always uses UTF-8. The two choices give different
            // keys for the same password.
            var key = hashPassword ? api.GenerateKey(hashP, salt) : api.GenerateKey(password, salt);
            return new SymmetricKeyWithIv(key.Key, iv);
        }

        /// <summary>
        /// Always UTF-8, whatever Config.Encoding is, so keys stay the same across configurations.
        /// A null password throws.
        /// </summary>
        private static byte[] GetHashedPassword(string password, bool encodeBase64)
        {
            // The SHA512 instance is not disposed.
            var sha512 = SHA512.Create();
            var passwordBuffer = sha512.ComputeHash(Encoding.UTF8.GetBytes(password));

            if (encodeBase64)
            {
                // encode the passwordBuffer to Base64 before using it for derivation, because it makes the key more portable!
                var base64P = Convert.ToBase64String(passwordBuffer);
                // This turns the 64 hash bytes into 88 ASCII bytes of Base64. That changes the
                // derived key, so both sides must make the same choice.
                passwordBuffer = Encoding.UTF8.GetBytes(base64P);
            }

            return passwordBuffer;
        }
    }
}
