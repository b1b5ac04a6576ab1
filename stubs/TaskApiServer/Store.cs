// Stands in for the task manager's database: the 007 Domain entities held in memory, with the access
// rules, response shapes (005 responses), notification histories, task histories and recurrence series.
using Application.Shared.Extensions;
using Application.Shared.Helpers;
using Application.Shared.NotificationRequests;
using Application.Shared.ProjectCollaboratorResponses;
using Application.Shared.PortfolioResponses;
using Application.Shared.ProjectResponses;
using Application.Shared.TaskResponses;
using Application.Shared.UserResponses;
using Domain.Entities;
using Domain.Enums;
using TaskItem = Domain.Entities.Task;

namespace TaskApiServer
{
    public class Store
    {
        // Ids the app hard-codes (009 BaseViewModel, TaskFormViewModel, TaskDTO, NotificationsViewModel).
        public const string NoRecurrenceId = "{e92f475c-a9ef-4e13-847b-fef32884f139}";
        public const string NoRecurrenceToTaskId = "{6906e1a3-1a22-40c7-b37c-f2100f8f5ef1}";
        public const string AdminRoleId = "{e085eb95-acc6-46a9-802f-e073cfb9153f}";
        public const string ReceivedTask = "{f77fbba6-a8ce-490f-9cec-220cde44bcc0}";
        public const string ContactRequest = "{b043999c-b98e-4188-aeb1-812aa9e37445}";
        public const string ContactAccepted = "{6ed4a408-6a3e-4ed0-8875-d41799b63c26}";
        public const string InvitationReceived = "{c27beb4f-d782-4495-a2f5-d36a4a70631a}";
        public const string InvitationAccepted = "{f1135612-6cd6-4813-b565-075da8f94aeb}";
        public const string InvitationRejectedOrSubfolderDeleted = "{8d21d35d-5197-42c9-977a-90b02993a485}";

        public readonly List<User> Users = new();
        public readonly List<Contact> Contacts = new();
        public readonly List<Portfolio> Portfolios = new();
        public readonly List<Project> Projects = new();
        public readonly List<ProjectCollaborator> Collaborators = new();
        /// <summary>ProjectCollaborator ids whose invitation was accepted (the entity has no flag).</summary>
        public readonly HashSet<string> AcceptedCollaborators = new();
        public readonly List<Role> Roles = new();
        public readonly List<Recurrence> Recurrences = new();
        public readonly Dictionary<string, TaskRecurrence> RecurrenceSteps = new();
        public readonly List<RecurrenceToTask> RecurrenceToTasks = new();
        public readonly List<TaskItem> Tasks = new();
        public readonly List<Subtask> Subtasks = new();
        public readonly List<TaskComment> Comments = new();
        public readonly List<TaskHistory> Histories = new();
        public readonly List<Notification> NotificationTypes = new();
        public readonly List<NotificationHistory> NotificationHistories = new();
        public readonly List<UserNotification> UserNotifications = new();
        public readonly Dictionary<string, (string UserId, UpdateNotificationInstallationRequest Installation)> Installations = new();

        public Store()
        {
            Roles.Add(new Role(false) { Id = "{63f4d781-df2d-42c6-b15d-661cef3997bc}", Name = "Colaborador" });
            Roles.Add(new Role(false) { Id = AdminRoleId, Name = "Administrador" });
            AddRecurrence(NoRecurrenceId, TaskRecurrence.Nothing);
            AddRecurrence("{cee63583-86dd-4996-92b1-d2e13f79252a}", TaskRecurrence.Nothing);
            AddRecurrence("{e3d0eb40-0f05-406d-9812-bf44491d2f36}", TaskRecurrence.Daily);
            AddRecurrence("{ea1bec04-8830-4ef6-9890-5d57c3783703}", TaskRecurrence.Weekly);
            AddRecurrence("{1fb72e0b-a8b6-421a-8b37-5d4e1489f64a}", TaskRecurrence.Monthly);
            AddRecurrence("{03d921d0-dd2b-4f83-839b-af1125865c6f}", TaskRecurrence.Annually);
            RecurrenceToTasks.Add(new RecurrenceToTask { Id = NoRecurrenceToTaskId, RecurrenceId = NoRecurrenceId });
            foreach (var (id, name) in new[]
            {
                (ReceivedTask, "Tarea recibida"), ("{8c9546aa-7508-4f5c-9fc5-05977b45325b}", "Tarea aceptada"),
                ("{fdf2c0f1-9e60-406a-a7cd-88476d8d0ae2}", "Tarea rechazada"), ("{10279d29-b69c-45ad-8450-a7ab9e730713}", "Tareas pendientes"),
                (InvitationReceived, "Invitación recibida"), (InvitationAccepted, "Invitación aceptada"),
                (InvitationRejectedOrSubfolderDeleted, "Invitación rechazada"), (ContactRequest, "Solicitud de contacto"),
                (ContactAccepted, "Solicitud de contacto aceptada")
            })
                NotificationTypes.Add(new Notification(false) { Id = id, Name = name });
        }

        private void AddRecurrence(string id, TaskRecurrence step)
        {
            Recurrences.Add(new Recurrence(false) { Id = id, Name = step.GetDescription() });
            RecurrenceSteps[id] = step;
        }

        #region Lookups and access rules

        public User FindUser(string id) => id == null ? null : Users.Find(e => e.Id == id);
        public Project FindProject(string id) => id == null ? null : Projects.Find(e => e.Id == id);
        public static string FullName(User user) => user == null ? null : $"{user.FirstName} {user.LastName}";

        public Contact ContactBetween(string userId, string otherId) =>
            Contacts.Find(e => (e.CreatorId == userId && e.UserContactId == otherId) || (e.CreatorId == otherId && e.UserContactId == userId));

        public IEnumerable<ProjectCollaborator> CollaboratorsOf(Project project) => Collaborators.Where(e => e.ProjectId == project.Id);

        /// <summary>The invited user: the party of the contact that is not the project's creator.</summary>
        public string CollaboratorUserId(ProjectCollaborator collaborator)
        {
            var contact = Contacts.Find(e => e.Id == collaborator.ContactId);
            var project = FindProject(collaborator.ProjectId);
            if (contact == null || project == null) return null;
            return contact.CreatorId == project.CreatorId ? contact.UserContactId : contact.CreatorId;
        }

        public ProjectCollaborator Membership(Project project, string userId) =>
            CollaboratorsOf(project).FirstOrDefault(e => CollaboratorUserId(e) == userId);

        public bool IsMember(Project project, string userId) =>
            project.CreatorId == userId || (Membership(project, userId) is { } m && AcceptedCollaborators.Contains(m.Id));

        public bool IsInvited(Project project, string userId) =>
            Membership(project, userId) is { } m && !AcceptedCollaborators.Contains(m.Id);

        /// <summary>A project is shared (team view) once it has collaborators or invitations.</summary>
        public bool IsShared(Project project) => CollaboratorsOf(project).Any();

        public bool CanSee(TaskItem task, string userId) =>
            task.CreatorId == userId || task.ResponsableId == userId || (FindProject(task.ProjectId) is { } p && IsMember(p, userId));

        public TaskItem VisibleTask(string id, string userId) =>
            Tasks.Find(e => e.Id == id) is { } task && CanSee(task, userId) ? task : null;

        /// <summary>Who may be made responsible: the user, members of the task's project, accepted contacts.</summary>
        public bool CanBeResponsable(string responsableId, Project project, string userId) =>
            responsableId == userId
            || (project != null && IsMember(project, responsableId))
            || (project == null && ContactBetween(userId, responsableId) is { IsAcepted: true });

        public static bool MatchesStatus(TaskItem task, bool? isPending) => isPending == null || (task.FinishDate == null) == isPending;

        public IEnumerable<TaskItem> SeriesOf(string recurrenceToTaskId) =>
            recurrenceToTaskId == null || recurrenceToTaskId == NoRecurrenceToTaskId
                ? Enumerable.Empty<TaskItem>()
                : Tasks.Where(e => e.RecurrenceToTaskId == recurrenceToTaskId).OrderBy(e => e.StartDate);

        #endregion

        #region Responses

        public GetTaskResponse TaskResponse(TaskItem task)
        {
            task.Creator = FindUser(task.CreatorId);
            task.Responsable = FindUser(task.ResponsableId);
            task.RecurrenceToTask = RecurrenceToTasks.Find(e => e.Id == task.RecurrenceToTaskId);
            task.Subtasks = Subtasks.Where(e => e.TaskId == task.Id).ToList();
            task.TaskComments = Comments.Where(e => e.TaskId == task.Id).ToList();
            return new GetTaskResponse(task);
        }

        public GetProjectCollaboratorResponse CollaboratorResponse(ProjectCollaborator collaborator)
        {
            var user = FindUser(CollaboratorUserId(collaborator));
            return new GetProjectCollaboratorResponse(user?.Email, user?.FirstName, collaborator.Id, user?.LastName,
                collaborator.RoleId, collaborator.ContactId, user?.Id);
        }

        /// <summary>The project with its collaborators and its tasks of the status (only those of responsableId when given).</summary>
        public GetProjectResponse ProjectResponse(Project project, bool? isPending, string responsableId = null)
        {
            project.Creator = FindUser(project.CreatorId);
            var response = new GetProjectResponse(project)
            {
                ProjectCollaborators = CollaboratorsOf(project).Select(CollaboratorResponse).ToList(),
                Tasks = Tasks.Where(e => e.ProjectId == project.Id && MatchesStatus(e, isPending)
                    && (responsableId == null || e.ResponsableId == responsableId)).Select(TaskResponse).ToList()
            };
            return response;
        }

        public GetPortfolioResponse PortfolioResponse(Portfolio portfolio, IEnumerable<Project> projects, bool? isPending, string responsableId = null)
        {
            portfolio.Creator = FindUser(portfolio.CreatorId);
            return new GetPortfolioResponse(portfolio)
            {
                Projects = projects.Where(e => e.PortfolioId == portfolio.Id).Select(e => ProjectResponse(e, isPending, responsableId)).ToList()
            };
        }

        /// <summary>Another user as seen by userId: the contact between them, if any, and who sent it.</summary>
        public GetSearchUserResponse SearchUserResponse(User other, string userId)
        {
            var contact = ContactBetween(userId, other.Id);
            return new GetSearchUserResponse(contact?.Created, contact?.Id, other.Email, other.FirstName, other.Id,
                contact?.IsAcepted, contact == null ? null : contact.CreatorId == userId, other.LastName);
        }

        #endregion

        #region Writes

        /// <summary>Writes a notification history for userId (and prints it as a push when the user has devices).</summary>
        public void Notify(string userId, string typeId, string creatorId, string content, string resourceId, string parentId)
        {
            if (userId == null || userId == creatorId) return;
            NotificationHistories.Add(new NotificationHistory(content, null, DateTime.UtcNow, creatorId, typeId, parentId, resourceId, false, userId));
            var devices = Installations.Values.Count(e => e.UserId == userId);
            if (devices > 0) Console.WriteLine($"[push] {FindUser(userId)?.Email} ({devices} device(s)): {content}");
        }

        public void History(TaskItem task, string userId, string content)
        {
            task.LastModified = DateTime.UtcNow;
            task.LastModifierId = userId;
            Histories.Add(new TaskHistory($"{FullName(FindUser(userId))} {content}", DateTime.UtcNow, userId, task.Id));
        }

        /// <summary>Records what an edit changed, and tells a newly responsible user.</summary>
        public void RecordChanges(TaskItem before, TaskItem after, string userId, bool notify = true)
        {
            if (before.Title != after.Title) History(after, userId, $"cambió el título a «{after.Title}»");
            if (before.Description != after.Description) History(after, userId, "cambió la descripción");
            if (before.StartDate != after.StartDate) History(after, userId, $"cambió la fecha de inicio a {Day(after.StartDate)}");
            if (before.Deadline != after.Deadline) History(after, userId, $"cambió la fecha límite a {Day(after.Deadline)}");
            if (before.Reminder != after.Reminder) History(after, userId, "cambió el recordatorio");
            if (before.ProjectId != after.ProjectId)
                History(after, userId, $"movió la tarea a «{FindProject(after.ProjectId)?.Name ?? "Tareas sin subcarpeta"}»");
            if (before.ResponsableId != after.ResponsableId)
            {
                History(after, userId, $"asignó la tarea a {FullName(FindUser(after.ResponsableId))}");
                if (notify) Notify(after.ResponsableId, ReceivedTask, userId, $"{FullName(FindUser(userId))} te asignó la tarea «{after.Title}»", after.Id, after.ProjectId);
            }
        }

        private static string Day(DateTime? date) => date?.ToString("dd/MM/yyyy") ?? "sin fecha";

        /// <summary>
        /// Stores task (already holding the form's values) as the first of a series: with no recurrence
        /// (or the app's "none" id) it is linked to the shared no-recurrence row; otherwise a
        /// RecurrenceToTask is made (or link reused) and an occurrence added per recurrence step
        /// (005 TaskHelpers.GetNextDate) while the start stays on or before repeatUntil (a year when none).
        /// </summary>
        public List<TaskItem> AddSeries(TaskItem first, string recurrenceId, RecurrenceToTask link = null)
        {
            var series = new List<TaskItem> { first };
            Tasks.Add(first);
            if (recurrenceId == null || recurrenceId == NoRecurrenceId)
            {
                first.RecurrenceToTaskId = NoRecurrenceToTaskId;
                return series;
            }
            if (link == null)
            {
                link = new RecurrenceToTask(first.ProjectId, recurrenceId);
                RecurrenceToTasks.Add(link);
            }
            link.RecurrenceId = recurrenceId;
            link.ProjectId = first.ProjectId;
            first.RecurrenceToTaskId = link.Id;
            var step = RecurrenceSteps[recurrenceId];
            var until = first.RepeatUntil ?? first.StartDate.Value.AddYears(1);
            for (var previous = first; step != TaskRecurrence.Nothing && series.Count < 500;)
            {
                var start = previous.StartDate.Value.GetNextDate(step);
                if (start > until) break;
                var next = previous.Clone();
                next.Id = Guid.NewGuid().ToString("B");
                next.Created = DateTime.UtcNow;
                next.StartDate = start;
                next.Deadline = previous.Deadline?.GetNextDate(step);
                next.Reminder = previous.Reminder?.GetNextDate(step);
                next.FinishDate = null;
                series.Add(next);
                Tasks.Add(next);
                previous = next;
            }
            MarkLast(link.Id);
            return series;
        }

        /// <summary>IsTheLast is true only on the latest occurrence still in the series.</summary>
        public void MarkLast(string recurrenceToTaskId)
        {
            var series = SeriesOf(recurrenceToTaskId).ToList();
            foreach (var task in series) task.IsTheLast = task == series.LastOrDefault();
        }

        public void RemoveTask(TaskItem task)
        {
            Tasks.Remove(task);
            Subtasks.RemoveAll(e => e.TaskId == task.Id);
            Comments.RemoveAll(e => e.TaskId == task.Id);
            Histories.RemoveAll(e => e.TaskId == task.Id);
            MarkLast(task.RecurrenceToTaskId);
        }

        public void RemoveCollaborator(ProjectCollaborator collaborator)
        {
            Collaborators.Remove(collaborator);
            AcceptedCollaborators.Remove(collaborator.Id);
        }

        /// <summary>Deletes a project with its tasks, collaborators and recurrences; tells its members.</summary>
        public void RemoveProject(Project project, string userId)
        {
            foreach (var collaborator in CollaboratorsOf(project).ToList())
            {
                Notify(CollaboratorUserId(collaborator), InvitationRejectedOrSubfolderDeleted, userId,
                    $"{FullName(FindUser(userId))} eliminó la subcarpeta «{project.Name}»", project.Id, project.PortfolioId);
                RemoveCollaborator(collaborator);
            }
            foreach (var task in Tasks.Where(e => e.ProjectId == project.Id).ToList()) RemoveTask(task);
            RecurrenceToTasks.RemoveAll(e => e.ProjectId == project.Id && e.Id != NoRecurrenceToTaskId);
            Projects.Remove(project);
        }

        /// <summary>Deletes an account and everything only it owns; tasks it was given go back to their creators.</summary>
        public void RemoveUser(User user)
        {
            foreach (var project in Projects.Where(e => e.CreatorId == user.Id).ToList()) RemoveProject(project, user.Id);
            Portfolios.RemoveAll(e => e.CreatorId == user.Id);
            foreach (var contact in Contacts.Where(e => e.CreatorId == user.Id || e.UserContactId == user.Id).ToList())
            {
                foreach (var collaborator in Collaborators.Where(e => e.ContactId == contact.Id).ToList()) RemoveCollaborator(collaborator);
                Contacts.Remove(contact);
            }
            foreach (var task in Tasks.Where(e => e.CreatorId == user.Id && e.ProjectId == null).ToList()) RemoveTask(task);
            foreach (var task in Tasks.Where(e => e.ResponsableId == user.Id)) task.ResponsableId = task.CreatorId;
            NotificationHistories.RemoveAll(e => e.UserId == user.Id);
            UserNotifications.RemoveAll(e => e.UserId == user.Id);
            foreach (var id in Installations.Where(e => e.Value.UserId == user.Id).Select(e => e.Key).ToList()) Installations.Remove(id);
            Users.Remove(user);
        }

        #endregion
    }
}
