/*
 * Groups the portfolio, project and task repositories behind one object, so a caller reaches all
 * three through a single injected dependency.
 */
using Application.MobileApp.Interfaces.Repositories;


namespace Infrastructure.MobileApp.Repositories
{
    public class UnitOfWork : IUnitOfWork
    {
        public IPortfolioRepository PortfolioRepository { get; }
        public IProjectRepository ProjectRepository { get; }
        public ITaskRepository TaskRepository { get; }

        /// <summary>
        /// With transient registrations, each new unit of work gets newly built repositories.
        /// </summary>
        public UnitOfWork(IPortfolioRepository portfolioRepository, IProjectRepository projectRepository, ITaskRepository taskRepository)
        {
            this.PortfolioRepository = portfolioRepository;
            this.ProjectRepository = projectRepository;
            this.TaskRepository = taskRepository;
        }
    }
}
