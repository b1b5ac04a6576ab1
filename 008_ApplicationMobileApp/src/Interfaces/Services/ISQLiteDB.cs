/*
 * Hands out a sqlite-net asynchronous connection through a single method.
 */
using SQLite;

namespace Application.MobileApp.Interfaces.Services
{
    public interface ISQLiteDB
	{
        SQLiteAsyncConnection GetConnection();
    }
}
