/*
 * Returns a full database path for a given file name.
 */
namespace MobileApp
{
    public interface ISQLite
    {
        string GetDatabasePath(string filename);
    }
}
