using SQLite;

namespace MobileApp.PlatformsHooks
{
    /// <summary>
    /// natives operations for managing SQLite database
    /// </summary>
    public interface ISQLiteDatabaseHook
    {
        /// <summary>
        /// Write the data provide in a sql file, unzip it if it is not (NOT ZIPPED), and create or replace the local SQLite DB with it
        /// </summary>
        bool WriteAndUnzipFile(byte[] dataFile);

        /// <summary>
        /// Get an active connection to the database
        /// </summary>
        SQLiteConnection GetDatabaseConnection();
    }
}
