/*
 * Declares generic asynchronous add, get, update and delete operations over one entity type, with
 * single items looked up by string id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MobileApp.Interfaces.Repositories
{
	/// <summary>
	/// T must be a reference type with a public parameterless constructor.
	/// </summary>
	public interface IRepository<T> where T : class, new()
	{
        public Task<int> AddAllAsync(IEnumerable<T> entities);
        public Task<int> AddAsync(T entity);
        public Task<int> DeleteAllAsync();
        public Task<int> DeleteAsync(string id);
        public Task<T> GetByIdAsync(string id);
        public Task<IEnumerable<T>> GetAsync();
        public Task<int> UpdateAllAsync(IEnumerable<T> entities);
        public Task<int> UpdateAsync(T entity);
    }
}
