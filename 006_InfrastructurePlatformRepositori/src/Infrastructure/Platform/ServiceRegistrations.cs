/*
 * Registers the infrastructure services with the dependency-injection container. It adds one
 * transient unit of work, then registers each platform repository as a typed HTTP client, so the
 * container builds each one around an HttpClient supplied by IHttpClientFactory.
 */
using System.Net.Http;
using Application.Platform.Interfaces.Repositories;
using Infrastructure.Platform.Repositories;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.Platform
{
    public static class ServiceRegistrations
    {
        /// <summary>
        /// This extension method is meant to be called on the service collection at startup. A
        /// repository must be registered here before the container can resolve its interface.
        /// </summary>
        public static void AddInfrastructureLayer(this IServiceCollection services)
        {
            #region Common Repository

            // Transient, so each resolution of IUnitOfWork gets a new UnitOfWork.
            services.AddTransient<IUnitOfWork, UnitOfWork>();

            #endregion

            #region Platform Repositories

            // No base address or default headers are set on these clients here. The repositories
            // add the token to each request instead.
            services.AddHttpClient<IContactRepository, ContactRepository>();
            services.AddHttpClient<INotificationRepository, NotificationRepository>();

            services.AddHttpClient<INotificationHistoryRepository, NotificationHistoryRepository>();
            services.AddHttpClient<IPortfolioRepository, PortfolioRepository>();
            services.AddHttpClient<IProjectRepository, ProjectRepository>();
            services.AddHttpClient<IProjectCollaboratorRepository, ProjectCollaboratorRepository>();
            services.AddHttpClient<ISubtaskRepository, SubtaskRepository>();
            services.AddHttpClient<IRecurrenceToTaskRepository, RecurrenceToTaskRepository>();
            services.AddHttpClient<ITaskCommentRepository, TaskCommentRepository>();
            services.AddHttpClient<ITaskHistoryRepository, TaskHistoryRepository>();
            services.AddHttpClient<ITaskRepository, TaskRepository>();
            services.AddHttpClient<ITokenRepository, TokenRepository>();
            services.AddHttpClient<IUserRepository, UserRepository>();
            services.AddHttpClient<IUserNotificationRepository, UserNotificationRepository>();

            #endregion

        }
    }
}
