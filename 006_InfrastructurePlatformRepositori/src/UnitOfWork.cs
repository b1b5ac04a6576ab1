/*
 * Gathers fourteen repository interfaces into one IUnitOfWork object, so callers can reach any of
 * them through a single dependency. Each repository arrives through the constructor and is stored
 * as given. The class adds no coordination, shared state or commit step of its own. Nullable
 * annotations are disabled, so null arguments raise no compiler warnings here.
 */
#nullable disable
using Application.Platform.Interfaces.Repositories;

namespace Infrastructure.Platform.Repositories
{

	public class UnitOfWork : IUnitOfWork
	{
		/// <summary>
		/// This is the only property with a public setter, so this repository can be replaced after
		/// construction; the other thirteen are fixed once the constructor has run.
		/// </summary>
		public IContactRepository ContactRepository { get; set; }
        public INotificationRepository NotificationRepository { get; }
        public INotificationHistoryRepository NotificationHistoryRepository { get; }
        public IPortfolioRepository PortfolioRepository { get; }
		public IProjectRepository ProjectRepository { get; }
		public IProjectCollaboratorRepository ProjectCollaboratorRepository { get; }
		public IRecurrenceToTaskRepository RecurrenceToTaskRepository { get; }
		public ISubtaskRepository SubtaskRepository { get; }
		public ITaskCommentRepository TaskCommentRepository { get; }
		public ITaskHistoryRepository TaskHistoryRepository { get; }
		public ITaskRepository TaskRepository { get; }
		public ITokenRepository TokenRepository { get; }
		public IUserRepository UserRepository { get; }
		public IUserNotificationRepository UserNotificationRepository { get; }

		/// <summary>
		/// Arguments bind by position. The subtask repository comes before the recurrence
		/// repository here, the reverse of the property order, so code that builds this by hand
		/// must follow this signature rather than the property list.
		/// </summary>
		public UnitOfWork(IContactRepository contactRepository, INotificationRepository notificationRepository, 
			INotificationHistoryRepository notificationHistoryRepository, IPortfolioRepository portfolioRepository, 
			IProjectRepository projectRepository, IProjectCollaboratorRepository projectTeamCollaboratorRoleRepository,
			ISubtaskRepository subtaskRepository, IRecurrenceToTaskRepository recurrenceToTaskRepository, 
			ITaskCommentRepository taskCommentRepository, ITaskHistoryRepository taskHistoryRepository,
			ITaskRepository taskRepository, ITokenRepository tokenRepository, IUserRepository userRepository, IUserNotificationRepository userNotificationRepository)
		{
            ContactRepository = contactRepository;
			NotificationRepository = notificationRepository;
			NotificationHistoryRepository = notificationHistoryRepository;
			PortfolioRepository = portfolioRepository;
			ProjectRepository = projectRepository;
			// The parameter name differs from the property it fills; it supplies the collaborator
			// repository.
			ProjectCollaboratorRepository = projectTeamCollaboratorRoleRepository;
			SubtaskRepository = subtaskRepository;
			RecurrenceToTaskRepository = recurrenceToTaskRepository;
			TaskCommentRepository = taskCommentRepository;
			TaskHistoryRepository = taskHistoryRepository;
            TaskRepository = taskRepository;
			TokenRepository = tokenRepository;
			UserRepository = userRepository;
            UserNotificationRepository = userNotificationRepository;
        }
	}
}
