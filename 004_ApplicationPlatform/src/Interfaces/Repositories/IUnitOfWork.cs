namespace Application.Platform.Interfaces.Repositories;

/// <summary>
/// Represents the interface of the unit of work of the repositories.
/// </summary>
public interface IUnitOfWork
{
    /// <summary>
    /// Gets the property for the contact repository.
    /// </summary>
    IContactRepository ContactRepository { get; }

    /// <summary>
    /// Gets the property for the notification repository.
    /// </summary>
    INotificationRepository NotificationRepository { get; }

    /// <summary>
    /// Gets the property for the notification history repository.
    /// </summary>
    INotificationHistoryRepository NotificationHistoryRepository { get; }

    /// <summary>
    /// Gets the property for the portfolio repository.
    /// </summary>
    IPortfolioRepository PortfolioRepository { get; }

    /// <summary>
    /// Gets the property for the project repository.
    /// </summary>
    IProjectRepository ProjectRepository { get; }

    /// <summary>
    /// Gets the property for the project collaborator repository.
    /// </summary>
    IProjectCollaboratorRepository ProjectCollaboratorRepository { get; }

    /// <summary>
    /// Gets the property for the recurrence to task repository.
    /// </summary>
    IRecurrenceToTaskRepository RecurrenceToTaskRepository { get; }

    /// <summary>
    /// Gets the property for the subtask repository.
    /// </summary>
    ISubtaskRepository SubtaskRepository { get; }

    /// <summary>
    /// Gets the property for the task's comment repository.
    /// </summary>
    ITaskCommentRepository TaskCommentRepository { get; }

    /// <summary>
    /// Gets the property for the task's history repository.
    /// </summary>
    ITaskHistoryRepository TaskHistoryRepository { get; }

    /// <summary>
    /// Gets the property for the task repository.
    /// </summary>
    ITaskRepository TaskRepository { get; }

    /// <summary>
    /// Gets the property for the token repository.
    /// </summary>
    ITokenRepository TokenRepository { get; }

    /// <summary>
    /// Gets the property for the user repository.
    /// </summary>
    IUserRepository UserRepository { get; }

    /// <summary>
    /// Gets the property for the user notification repository.
    /// </summary>
    IUserNotificationRepository UserNotificationRepository { get; }
}
