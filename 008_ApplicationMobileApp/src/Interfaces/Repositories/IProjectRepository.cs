using Application.MobileApp.DTOs;

namespace Application.MobileApp.Interfaces.Repositories
{
    /// <summary>
    /// Local store of ProjectDTO rows.
    /// </summary>
    public interface IProjectRepository : IRepository<ProjectDTO>
    {
    }
}
