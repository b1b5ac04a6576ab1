/*
 * Installs a downloaded article database. The zip bytes are written to AllArticles.zip in the
 * Documents folder, retrying while the file is busy, and each entry is then extracted under the
 * AllArticles folder, with ResolveEntryPath rejecting paths that leave it. Any failure is logged
 * and reported as false. GetDatabaseConnection opens AllArticles/articles.db from that folder, so
 * it returns null until an extraction has produced that file.
 */
using System;
using System.IO;
using System.Threading;
using Android.Content.Res;
using Java.Util.Zip;
using MobileApp.Logic;
using MobileApp.PlatformsHooks;
using SQLite;

namespace MobileApp.Platforms.Android.Hooks
{
    public class SQLiteDatabaseHook : ISQLiteDatabaseHook
    {
        public bool WriteAndUnzipFile(byte[] dataFile)
        {
            try
            {
                string docFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                string downloadedFilePath = Path.Combine(docFolder, "AllArticles.zip");

                bool isFileLocked = true;
                int fileTryCounter = 0;
                // The write is retried after 100 ms pauses, and the eleventh failure rethrows into
                // the outer catch. The worst case waits about one second before returning false.
                while (isFileLocked)
                {
                    try
                    {
                        if (File.Exists(downloadedFilePath))
                        {
                            // Deleting first ensures bytes from a previous download never mix with
                            // the new ones.
                            File.Delete(downloadedFilePath);
                        }

                        File.WriteAllBytes(downloadedFilePath, dataFile);
                        isFileLocked = false;
                    }
                    catch (Exception)
                    {
                        fileTryCounter++;
                        if (fileTryCounter > 10)
                        {
                            throw;
                        }

                        Thread.Sleep(100);
                    }
                }

                string databasePath = Path.Combine(docFolder, "AllArticles");
                using (var inputStream = new ZipInputStream(File.OpenRead(downloadedFilePath)))
                {
                    ZipEntry currentEntry;
                    while ((currentEntry = inputStream.NextEntry) != null)
                    {
                        var entryPath = Path.GetDirectoryName(currentEntry.Name);
                        var entryName = Path.GetFileName(currentEntry.Name);
                        // Directory parts are resolved too, so an entry such as "../x/file" fails
                        // here before any folder is created.
                        entryPath = ResolveEntryPath(databasePath, entryPath);
                        if (entryPath.Length > 0)
                        {
                            Directory.CreateDirectory(entryPath);
                        }

                        // Entries with no file name are directory entries, so only their folder is
                        // created. Existing files are overwritten by File.Create.
                        if (!String.IsNullOrEmpty(entryName))
                        {
                            // extract file content and write to local file
                            using (var outputStream = File.Create(ResolveEntryPath(databasePath, currentEntry.Name)))
                            {
                                int size = 2048;
                                byte[] data = new byte[size];
                                while (true)
                                {
                                    size = inputStream.Read(data, 0, data.Length);
                                    // Any non-positive count marks the end of the current entry's
                                    // data, after which NextEntry moves to the next entry.
                                    if (size > 0)
                                    {
                                        outputStream.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                Logger.LogError(exception);
                return false;
            }
        }

        /// <summary>
        /// Joins and normalizes the path, then checks that it is the base itself or lies beneath
        /// it. Example: base "/docs/AllArticles" with "../x" gives "/docs/x", which lacks the
        /// prefix "/docs/AllArticles/" and throws. The trailing separator in the prefix stops a
        /// sibling such as "/docs/AllArticlesOld" from passing. A null relative path resolves to
        /// the base.
        /// </summary>
        private static string ResolveEntryPath(string basePath, string relativePath)
        {
            string fullBase = Path.GetFullPath(basePath);
            string fullPath = Path.GetFullPath(Path.Combine(fullBase, relativePath ?? string.Empty));
            string prefix = fullBase.EndsWith(Path.DirectorySeparatorChar) ? fullBase : fullBase + Path.DirectorySeparatorChar;
            if (fullPath != fullBase && !fullPath.StartsWith(prefix, StringComparison.Ordinal))
            {
                throw new IOException("Zip entry is outside of the target folder: " + relativePath);
            }

            return fullPath;
        }

        public SQLiteConnection GetDatabaseConnection()
        {
            string docFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            string databasePath = Path.Combine(docFolder, "AllArticles/articles.db");
            if (File.Exists(databasePath))
            {
                // The second argument makes sqlite-net store DateTime values as ticks. Callers
                // must handle null when no database file exists.
                return new SQLiteConnection(databasePath, true);
            }

            return null;
        }
    }
}
