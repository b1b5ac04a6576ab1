/*
 * Groups the portfolio, project and task repositories behind one object as read-only properties.
 */
namespace Application.MobileApp.Interfaces.Repositories
{
    public interface IUnitOfWork
    {
        public IPortfolioRepository PortfolioRepository { get; }
        public IProjectRepository ProjectRepository { get; }
        public ITaskRepository TaskRepository { get; }
    }
}
