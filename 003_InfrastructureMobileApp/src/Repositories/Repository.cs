/*
 * Provides SQLite storage for any entity type. The constructor takes a connection from the
 * database service and makes sure T's table exists. After that, each method forwards a single call
 * to that async connection and awaits it. The int results are the row counts that sqlite-net
 * reports.
 */
using Application.MobileApp.Interfaces.Repositories;
using Application.MobileApp.Interfaces.Services;

using SQLite;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Infrastructure.MobileApp.Repositories
{
    /// <summary>
    /// T must be a class with a parameterless constructor because sqlite-net builds each returned
    /// row by creating a T and filling in its columns.
    /// </summary>
    public class Repository<T> : IRepository<T> where T : class, new()
    {
        private readonly SQLiteAsyncConnection _connection;

        public Repository(ISQLiteDB db)
        {
            _connection = db.GetConnection();
            // Waits for the table so it exists before the first query runs; any failure surfaces
            // here.
            _connection.CreateTableAsync<T>().GetAwaiter().GetResult();
        }

        public async Task<int> AddAllAsync(IEnumerable<T> entities) => await _connection.InsertAllAsync(entities);

        public async Task<int> AddAsync(T entity) => await _connection.InsertAsync(entity);

        public async Task<int> DeleteAllAsync() => await _connection.DeleteAllAsync<T>();

        /// <summary>
        /// The id is matched against T's primary key column, so a string id only finds rows whose
        /// key is a string.
        /// </summary>
        public async Task<int> DeleteAsync(string id) => await _connection.DeleteAsync<T>(id);

        /// <summary>
        /// Resolves to null when no row has that primary key.
        /// </summary>
        public async Task<T> GetByIdAsync(string id) => await _connection.FindAsync<T>(id);

        public async Task<IEnumerable<T>> GetAsync() => await _connection.Table<T>().ToListAsync();

        public async Task<int> UpdateAllAsync(IEnumerable<T> entities) => await _connection.UpdateAllAsync(entities);

        public async Task<int> UpdateAsync(T entity) => await _connection.UpdateAsync(entity);
    }
}
