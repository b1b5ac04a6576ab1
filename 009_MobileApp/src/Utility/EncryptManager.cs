/*
 * Encrypts and decrypts strings with Rijndael/AES ciphers whose keys come from PBKDF2 over secrets
 * held in the class, and also offers Base64 helpers, an MD5 hex digest and a random six-digit ID.
 * Encrypt and EncryptACH emit Base64 laid out as a four-byte IV length, the IV, then the
 * ciphertext. Decrypt reads that layout back through ReadByteArray, so these methods must keep it
 * in step. EncryptData and DecryptPassword form a separate pair that derives both key and IV from
 * their own secret and store no IV. Encrypt, Decrypt and ReadByteArray log failures through
 * ErrorLogging and return null instead of throwing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MobileApp.Utility
{
    public static class EncryptManager
    {
        /// <summary>
        /// Salt for the PBKDF2 derivation in Encrypt, Decrypt and EncryptACH. Changing it or
        /// m_encrypt_key means Decrypt can no longer read anything produced earlier.
        /// </summary>
        private static byte[] m_salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

        private static string m_encrypt_key = "ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Returns Base64 of the IV length, the IV and the ciphertext of the UTF-8 text, or null
        /// after logging if any step throws. RijndaelManaged makes a fresh random IV, so the same
        /// input gives different output on each call.
        /// </summary>
        public static string Encrypt(string plan_test)
        {
            var methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            var stringBuilder = new System.Text.StringBuilder();
            GenericHandler.CreateFunctionStartTrace(methodName, stringBuilder.ToString());

            string cipher_Text = null;
            RijndaelManaged rijndaelCipher = null;
            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;
            try
            {
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(m_encrypt_key, m_salt);
                rijndaelCipher = new RijndaelManaged();
                // RijndaelManaged defaults to a 256-bit key, so KeySize / 8 asks PBKDF2 for 32
                // bytes. Decrypt repeats this exact call to get the same key.
                rijndaelCipher.Key = pdb.GetBytes(rijndaelCipher.KeySize / 8);
                ICryptoTransform encryptor = rijndaelCipher.CreateEncryptor(rijndaelCipher.Key, rijndaelCipher.IV);
                memoryStream = new MemoryStream();
                // The length goes in as a 4-byte int in machine byte order. With the default
                // 128-bit block the IV is 16 bytes, so 20 bytes precede the ciphertext.
                memoryStream.Write(BitConverter.GetBytes(rijndaelCipher.IV.Length), 0, 4);
                memoryStream.Write(rijndaelCipher.IV, 0, rijndaelCipher.IV.Length);
                cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
                // Disposing the writer closes the CryptoStream, which writes the final padded
                // block. ToArray must therefore run after this block, and it still works on the
                // closed MemoryStream.
                using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                {
                    streamWriter.Write(plan_test);
                }
                cipher_Text = Convert.ToBase64String(memoryStream.ToArray());
                GenericHandler.CreateFunctionEndTrace(methodName);
            }
            catch (Exception exception)
            {
                ErrorLogging.LogError(exception);
            }
            finally
            {
                if (rijndaelCipher != null)
                    rijndaelCipher.Clear();
                if (!Object.Equals(cryptoStream, null))
                    cryptoStream.Clear();
            }
            return cipher_Text;
        }

        /// <summary>
        /// Reverses Encrypt: decodes the Base64, reads the length-prefixed IV, then decrypts the
        /// rest with the same PBKDF2 key. It returns null after logging when the text is not
        /// Base64, the prefix is malformed, or the key or padding does not match. The incoming
        /// cipher text is written into the start trace.
        /// </summary>
        public static string Decrypt(string cipher_text)
        {
            var methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            var stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append("cipher_text").Append(" : ").Append(cipher_text).Append(Environment.NewLine);
            GenericHandler.CreateFunctionStartTrace(methodName, stringBuilder.ToString());

            RijndaelManaged rijndaelCipher = null;
            string plainText = null;

            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;
            try
            {
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(m_encrypt_key, m_salt);

                memoryStream = new MemoryStream(Convert.FromBase64String(cipher_text));
                rijndaelCipher = new RijndaelManaged();
                rijndaelCipher.Key = pdb.GetBytes(rijndaelCipher.KeySize / 8);
                // ReadByteArray leaves the stream positioned just past the IV, so the CryptoStream
                // created next reads only ciphertext.
                rijndaelCipher.IV = ReadByteArray(memoryStream);
                ICryptoTransform decryptor = rijndaelCipher.CreateDecryptor(rijndaelCipher.Key, rijndaelCipher.IV);
                cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
                // StreamReader defaults to UTF-8, matching the StreamWriter used in Encrypt.
                using (StreamReader streamReader = new StreamReader(cryptoStream))
                {
                    plainText = streamReader.ReadToEnd();
                }
                GenericHandler.CreateFunctionEndTrace(methodName);
            }
            catch (Exception exception)
            {
                ErrorLogging.LogError(exception);
            }
            finally
            {
                if (rijndaelCipher != null)
                    rijndaelCipher.Clear();
                if (!Object.Equals(cryptoStream, null))
                    cryptoStream.Clear();
            }
            return plainText;
        }

        /// <summary>
        /// Reads a 4-byte int length, then that many bytes, and returns them. For Encrypt output
        /// the length is 16, which yields the IV. A negative length makes the allocation throw,
        /// which is logged and gives null.
        /// </summary>
        private static byte[] ReadByteArray(Stream stream)
        {
            var methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            var stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append("stream").Append(" : ").Append(stream).Append(Environment.NewLine);
            GenericHandler.CreateFunctionStartTrace(methodName, stringBuilder.ToString());

            byte[] buffer = null;
            byte[] rawLength = new byte[sizeof(int)];
            try
            {
                int stream_obj = stream.Read(rawLength, 0, rawLength.Length);
                buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
                int stream_object = stream.Read(buffer, 0, buffer.Length);
                GenericHandler.CreateFunctionEndTrace(methodName);
            }
            catch (Exception exception)
            {
                ErrorLogging.LogError(exception);
            }
            return buffer;
        }

        /// <summary>
        /// Decodes Base64 and reads the bytes as UTF-8. The catch rethrows unchanged, so malformed
        /// text surfaces as FormatException and null as ArgumentNullException.
        /// </summary>
        public static string Base64Decode(string base64EncodedData)
        {
            try
            {
                var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
                return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Inverse of Base64Decode: the UTF-8 bytes of the text as Base64. Null input throws to the
        /// caller.
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            try
            {
                var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
                return System.Convert.ToBase64String(plainTextBytes);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Produces the same IV-prefixed layout as Encrypt with the same key, so Decrypt can read
        /// its output. It writes no trace, and any exception is swallowed without logging, which
        /// leaves a null result.
        /// </summary>
        public static string EncryptACH(string plan_test)
        {
            string cipher_Text = null;
            RijndaelManaged rijndaelCipher = null;
            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;
            try
            {
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(m_encrypt_key, m_salt);
                rijndaelCipher = new RijndaelManaged();
                rijndaelCipher.Key = pdb.GetBytes(rijndaelCipher.KeySize / 8);

                ICryptoTransform encryptor = rijndaelCipher.CreateEncryptor(rijndaelCipher.Key, rijndaelCipher.IV);
                memoryStream = new MemoryStream();
                memoryStream.Write(BitConverter.GetBytes(rijndaelCipher.IV.Length), 0, 4);
                memoryStream.Write(rijndaelCipher.IV, 0, rijndaelCipher.IV.Length);
                cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
                using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                {
                    streamWriter.Write(plan_test);
                }
                cipher_Text = Convert.ToBase64String(memoryStream.ToArray());
            }
            catch
            {
            }
            finally
            {
                if (rijndaelCipher != null)
                    rijndaelCipher.Clear();
                if (!Object.Equals(cryptoStream, null))
                    cryptoStream.Clear();
            }
            return cipher_Text;
        }


        /// <summary>
        /// Returns the MD5 digest of the UTF-8 password as 32 uppercase hex characters, two per
        /// hash byte; a byte 0x0A becomes "0A". Equal inputs give equal strings, so stored values
        /// can be compared directly.
        /// </summary>
        public static string GetEncryptedPassword(string password)
        {
            using (var md5 = new MD5CryptoServiceProvider())
            {
                byte[] result;
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();

                result = md5.ComputeHash(encoding.GetBytes(password));

                var strBuilder = new StringBuilder();
                for (int i = 0; i < result.Length; i++)
                {
                    strBuilder.Append(result[i].ToString("X2"));
                }
                return strBuilder.ToString();
            }
        }
        #region Digiotp Backup Encrypt

        /// <summary>
        /// Encrypts the UTF-16 (Encoding.Unicode) bytes of the text with AES and returns Base64.
        /// Key and IV come from one PBKDF2 stream: the first 32 bytes form the key and the next 16
        /// the IV. Equal inputs therefore give equal output, and no IV is stored. DecryptPassword
        /// must draw the bytes in this same order.
        /// </summary>
        public static string EncryptData(string encryptString)
        {
            string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
            byte[] clearBytes = Encoding.Unicode.GetBytes(encryptString);
            using (Aes encryptor = Aes.Create())
            {
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);
                        // Closing flushes the final padded block into ms before ToArray reads it.
                        cs.Close();
                    }
                    encryptString = Convert.ToBase64String(ms.ToArray());
                }
            }
            return encryptString;
        }

        /// <summary>
        /// Returns six decimal characters built from cryptographic random bytes. The 32-bit value
        /// is reduced mod 1000000 to the range 0..999999.
        /// </summary>
        public static string ApplicationID()
        {
            uint ran;
            int fir_dig;
            do
            {
                byte[] data = new byte[4];
                RandomNumberGenerator.Create().GetBytes(data);
                ran = BitConverter.ToUInt32(data, 0) % 1000000;
                // Convert.ToString writes no leading zeros, so the first digit is 0 only when ran
                // is 0. That is the only value the loop retries.
                fir_dig = Convert.ToInt32(Convert.ToString(ran).Substring(0, 1));
            }
            while (fir_dig < 1);
            // D6 pads with zeros to six characters, so 4273 becomes "004273" and 999999 stays as
            // it is.
            return string.Format("{0:D6}", ran);
        }

        /// <summary>
        /// Reverses EncryptData with the same secret, the same key-then-IV derivation order and the
        /// same UTF-16 decoding. Any exception is swallowed, and the method returns its input,
        /// already with spaces turned into '+', instead of plain text.
        /// </summary>
        public static string DecryptPassword(string cipherText)
        {
            try
            {
                string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
                // URL form decoding turns '+' into a space. Turning spaces back into '+' lets such
                // Base64 text still parse.
                cipherText = cipherText.Replace(" ", "+");
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                using (Aes encryptor = Aes.Create())
                {
                    Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                    encryptor.Key = pdb.GetBytes(32);
                    encryptor.IV = pdb.GetBytes(16);
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The decryptor runs in Write mode: cipher bytes go in, plain bytes land
                        // in ms, and Close removes the padding from the final block.
                        using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(cipherBytes, 0, cipherBytes.Length);
                            cs.Close();
                        }
                        cipherText = Encoding.Unicode.GetString(ms.ToArray());
                    }
                }
            }
            catch
            {
            }
            return cipherText;
        }
        #endregion
    }
}
