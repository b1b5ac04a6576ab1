/*
 * Keeps TaskDTO records in their own SQLite table via the generic repository, with the database
 * taken from the Xamarin.Forms dependency service.
 */
using Application.MobileApp.DTOs;
using Application.MobileApp.Interfaces.Repositories;

using Xamarin.Forms;

namespace Infrastructure.MobileApp.Repositories
{
    public class TaskRepository : Repository<TaskDTO>, ITaskRepository
    {
        public TaskRepository() : base(DependencyService.Get<Application.MobileApp.Interfaces.Services.ISQLiteDB>())
        {
        }
    }
}
