/*
 * Encrypts and decrypts strings with 128-bit Rijndael, producing and accepting Base64 text. Both
 * methods build the cipher the same way from the same key string, so a value only round-trips when
 * both calls use the same key. Every failure is swallowed: encryption then returns an empty string
 * and decryption returns null.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace MobileApp.Android.Helpers
{
    public static class EncryptionManager
    {
        public static string EncryptRijndael(string value, string encryptionKey)
        {
            try
            {
                // The same bytes are assigned to IV and Key, and the IV must match the 16-byte
                // block. So the key string must encode to exactly 16 UTF-8 bytes, or the setter
                // throws and the catch returns String.Empty.
                byte[] key = Encoding.UTF8.GetBytes(encryptionKey);
                RijndaelManaged rijndaelObject = new RijndaelManaged();
                rijndaelObject.BlockSize = 128;
                rijndaelObject.IV = key;
                rijndaelObject.KeySize = 128;
                rijndaelObject.Key = key;
                RijndaelManaged rijndaelManaged = rijndaelObject;

                ICryptoTransform cryptoTransform = rijndaelManaged.CreateEncryptor();

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Write))
                    {
                        byte[] valueBytes = Encoding.UTF8.GetBytes(value);
                        cryptoStream.Write(valueBytes, 0, valueBytes.Length);
                        // FlushFinalBlock writes the last padded block into ms; without it the
                        // Base64 output would lack its final block.
                        cryptoStream.FlushFinalBlock();
                        cryptoStream.Close();
                    }

                    ms.Close();

                    // MemoryStream.ToArray still returns the contents after Close, so the
                    // ciphertext can be read after the stream is closed.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
            catch
            {
                return String.Empty;
            }
        }

        public static string DecryptRijndael(string value, string encryptionKey)
        {
            try
            {
                byte[] key = Encoding.UTF8.GetBytes(encryptionKey);
                RijndaelManaged rijndaelObject = new RijndaelManaged();
                rijndaelObject.BlockSize = 128;
                rijndaelObject.IV = key;
                rijndaelObject.KeySize = 128;
                rijndaelObject.Key = key;
                RijndaelManaged rijndaelManaged = rijndaelObject;

                // Invalid Base64 throws here, and the catch turns that into null.
                byte[] encryptedBytes = Convert.FromBase64String(value);

                ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor();

                string decryptedValue;

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(encryptedBytes, 0, encryptedBytes.Length);
                        cryptoStream.FlushFinalBlock();
                        // The bytes are read after FlushFinalBlock so the last block, with its
                        // padding removed, is included. Padding that does not check out makes the
                        // flush throw, which also ends in null.
                        decryptedValue = Encoding.UTF8.GetString(ms.ToArray());
                        cryptoStream.Close();
                    }

                    ms.Close();
                }

                return decryptedValue;
            }
            catch
            {
                // Unlike EncryptRijndael, failure here gives null, which differs from a
                // successfully decrypted empty string.
                return null;
            }
        }
    }
}
