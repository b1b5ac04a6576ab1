/*
 * Persists ProjectDTO records in their own SQLite table, reusing the generic repository with a
 * database from the Xamarin.Forms dependency service.
 */
using Application.MobileApp.DTOs;
using Application.MobileApp.Interfaces.Repositories;

using Xamarin.Forms;

namespace Infrastructure.MobileApp.Repositories
{
    public class ProjectRepository : Repository<ProjectDTO>, IProjectRepository
    {
        public ProjectRepository() : base(DependencyService.Get<Application.MobileApp.Interfaces.Services.ISQLiteDB>())
        {
        }
    }
}
