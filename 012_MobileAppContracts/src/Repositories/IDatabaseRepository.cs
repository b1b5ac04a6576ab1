/*
 * Generic storage access with matching async and sync forms of insert, update, delete and table
 * reads, where a read can be filtered by an expression.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace MobileApp.Contracts.Repositories
{
    public interface IDatabaseRepository
    {
        Task<T> InsertAsync<T>(T data);
        Task<T> UpdateAsync<T>(T data);
        Task<T> DeleteAsync<T>(T data);
        /// <summary>
        /// The new() constraint on reads lets the store create row objects of T.
        /// </summary>
        Task<List<T>> GetTableAsync<T>() where T: new();
        Task<List<T>> GetTableAsync<T>(Expression<Func<T, bool>> whereClause) where T: new();

        T Insert<T>(T data);
        T Update<T>(T data);
        T Delete<T>(T data);
        List<T> GetTable<T>() where T : new();
        List<T> GetTable<T>(Expression<Func<T, bool>> whereClause) where T : new();
    }
}
