/*
 * Converts text to and from Base64-encoded GZip data using SharpZipLib, with UTF-8 as the text
 * encoding, so DecompressText undoes CompressText.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;

namespace MobileApp.Common.Helper
{
    public static class CompressHelper
    {
        public static string CompressText(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            using (var memoryStream = new MemoryStream())
            {
                using (var gZipOutputStream = new GZipOutputStream(memoryStream))
                {
                    gZipOutputStream.Write(buffer, 0, buffer.Length);
                    // Clearing IsStreamOwner lets disposing the GZip stream write its trailer
                    // without closing the MemoryStream, which is still read below.
                    gZipOutputStream.IsStreamOwner = false;
                    gZipOutputStream.Flush();
                }

                // Rewinds before copying out, because writing left the position at the end of the
                // data.
                memoryStream.Seek(0, SeekOrigin.Begin);
                var result = new byte[memoryStream.Length];
                memoryStream.Read(result, 0, result.Length);

                return Convert.ToBase64String(result);
            }
        }

        public static string DecompressText(string text)
        {
            var gZipBuffer = Convert.FromBase64String(text);

            using (var memoryStream = new MemoryStream(gZipBuffer))
            {
                using (var gZipInputStream = new GZipInputStream(memoryStream))
                {
                    byte[] buffer = new byte[2048];
                    char[] chBuffer = new char[2048];
                    // One Decoder spans all chunks, so a multi-byte character split across two
                    // reads is completed on the next read; 2048 bytes never decode to more than
                    // 2048 chars.
                    Decoder decoder = Encoding.UTF8.GetDecoder();

                    StringBuilder stringBuilder = new StringBuilder();
                    while (true)
                    {
                        int readC = gZipInputStream.Read(buffer, 0, buffer.Length);
                        // Read returns 0 only at the end of the decompressed data.
                        if (readC == 0)
                        {
                            break;
                        }

                        var decodedChars = decoder.GetChars(buffer, 0, readC, chBuffer, 0);
                        stringBuilder.Append(chBuffer, 0, decodedChars);
                    }

                    return stringBuilder.ToString();
                }
            }
        }
    }
}
