namespace MobileApp.Logic.Platform.Hook
{
    using SQLite;

    /// <summary>
    /// Interface for SQLit. This classes will be implemented for each device type.
    /// </summary>
    /// <remarks>
    /// DatabaseHelper is a singleton type which is inherited in the three objects (Ios, Android and wp)
    /// </remarks>
    public interface ISQLiteDatabaseHook
    {
        #region --- Methods ---

        /// <summary>
        /// Init scanner before call <see cref="WriteAndUnzipFile"/>
        /// </summary>
        void InitScanner();

        /// <summary>
        /// Save data file in disk and unzip it
        /// </summary>
        /// <param name="data">bytes data</param>
        /// <returns>True if operation is success else false</returns>
        bool WriteAndUnzipFile(byte[] data);

        /// <summary>
        /// Gets the SQLite connection.
        /// </summary>
        /// <returns>the SQLite connection</returns>
        SQLiteConnection GetDatabaseConnection();

        #endregion
    }
}
