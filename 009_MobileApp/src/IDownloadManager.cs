namespace MobileApp
{
    public interface IDownloadManager
    {
        /// <summary>
        /// Platform download service; shared code passes names and a URL, and the platform does the
        /// work.
        /// </summary>
        void GetDownloadManager(string filename, string newFileName, string downloadUrl);
        /// <summary>
        /// Получить путь для скачивания
        /// </summary>
        string GetAbsolutePath();

        /// <summary>
        /// Добавить в галерею
        /// </summary>
        void InsertIntoMediaStore(string filePath, string fileName);
    }
}
