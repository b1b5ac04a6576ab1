/*
 * Registers the infrastructure services: the platform layer's registrations run first, then the
 * unit of work and each repository interface are mapped to a class.
 */
using Application.MobileApp.Interfaces.Repositories;

using Infrastructure.MobileApp.Repositories;

using Microsoft.Extensions.DependencyInjection;


namespace Infrastructure.MobileApp
{
    public static class ServiceRegistrations
    {
        public static void AddInfrastructureLayer(this IServiceCollection services)
        {
            Platform.ServiceRegistrations.AddInfrastructureLayer(services);

            // Because these are transient, every resolution builds new objects, and each
            // repository constructor blocks again while creating its table.
            services.AddTransient<IUnitOfWork, UnitOfWork>();
            services.AddTransient<IPortfolioRepository, PortfolioRepository>();
            services.AddTransient<IProjectRepository, ProjectRepository>();
            services.AddTransient<ITaskRepository, TaskRepository>();
        }
    }
}
