/*
 * Saves, reads and deletes files named by joining a folder string and a file name, and formats
 * byte counts for display. MyContent is a separate holder for a named byte or string value.
 */
using System;
using System.Web;
using System.IO;

namespace MobileApp.Utility
{
    public class MyContent
    {
        public byte[] Data { get; set; }
        public string PropertyName { get; set; }
        public string StringData { get; set; }

    }
    public class FileManager
    {
        public bool SaveFile(byte[] pFileBytes, string pFilePath, string pFileName)
        {

            bool isSaveSuccess = false;
            try
            {
                // An empty path or name writes nothing and returns false.
                if (!string.IsNullOrEmpty(pFilePath) && !string.IsNullOrEmpty(pFileName))
                {
                    // The path is plain concatenation, so pFilePath must end with a directory
                    // separator. FileMode.Create overwrites an existing file, and a null
                    // pFileBytes throws on Length.
                    using (FileStream sourceStream = new System.IO.FileStream(pFilePath + pFileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        sourceStream.Write(pFileBytes, 0, pFileBytes.Length);
                        isSaveSuccess = true;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return isSaveSuccess;

        }


        public byte[] GetFileFromFolder(string FilePath, string filename)
        {
            byte[] FileContent = new byte[0];
            // A missing file yields an empty array, never null, so callers should test Length.
            if (System.IO.File.Exists(FilePath + filename))
            {
                return System.IO.File.ReadAllBytes(FilePath + filename);
            }
            return FileContent;

        }

        public bool DeleteFileFromFolder(string FilePath, string filename)
        {
            bool isFileDeleted = false;
            if (System.IO.File.Exists(FilePath + filename))
            {
                System.IO.File.Delete(FilePath + filename);
                if (!System.IO.File.Exists(FilePath + filename))
                {
                    isFileDeleted = true;
                }
            }
            else
            {
                // A file that is already absent counts as deleted.
                isFileDeleted = true;
            }
            return isFileDeleted;
        }

        public string GetSizeInMemory(long bytesize)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            
            double bytes = Convert.ToDouble(bytesize);
            int count = 0;

            // Divides by 1024 until the value is below 1024 or the unit reaches TB. For example,
            // 1536 gives 1.5 with count 1, printed as "1.5 KB" with at most two decimals in the
            // current culture.
            for (; bytes >= 1024 && count < units.Length - 1; count++, bytes /= 1024)
                ; // empty statement for 'for' loop

            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.##} {1}", bytes, units[count]);

        }

    }
}
