using Application.MobileApp.DTOs;

namespace Application.MobileApp.Interfaces.Repositories
{
    /// <summary>
    /// Local store of TaskDTO rows.
    /// </summary>
    public interface ITaskRepository : IRepository<TaskDTO>
    {
    }
}
