// Stands in for the task manager's back end API: every URL of 004 Endpoints (POST {APIUri}/api/{Controller}/{Action},
// camelCase JSON bodies of the 005 requests, "Authorization: Bearer <jwt>", answers wrapped in 005 APIResponseWrapper),
// data held in memory. Mails are printed: GET /verify?code=… and POST /restore?code=…&password=… complete them.
// Start: dotnet run --project stubs/TaskApiServer -- --urls http://127.0.0.1:5080
using System.Buffers.Text;
using System.Security.Cryptography;
using Application.Platform.Helpers;
using Application.Shared.ContactRequests;
using Application.Shared.ContactResponses;
using Application.Shared.NotificationHistoryResponses;
using Application.Shared.NotificationRequests;
using Application.Shared.PortfolioRequests;
using Application.Shared.PortfolioResponses;
using Application.Shared.ProjectCollaboratorRequests;
using Application.Shared.ProjectCollaboratorResponses;
using Application.Shared.ProjectRequests;
using Application.Shared.ProjectResponses;
using Application.Shared.RecurrenceToTaskRequests;
using Application.Shared.RecurrenceToTaskResponses;
using Application.Shared.SubtaskRequests;
using Application.Shared.SubtaskResponses;
using Application.Shared.TaskCommentRequests;
using Application.Shared.TaskCommentResponses;
using Application.Shared.TaskHistoryRequests;
using Application.Shared.TaskHistoryResponses;
using Application.Shared.TaskRequests;
using Application.Shared.TaskResponses;
using Application.Shared.UpdateNotificationHistoryRequests;
using Application.Shared.UserNotificationRequests;
using Application.Shared.UserNotificationResponses;
using Application.Shared.UserRequests;
using Application.Shared.UserResponses;
using Application.Shared.Wrappers;
using Domain.Entities;
using Domain.Enums;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using TaskApiServer;
using TaskItem = Domain.Entities.Task;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var store = new Store();
var auth = new Auth();
var json = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };
var configurationKey = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(12));
app.Lifetime.ApplicationStarted.Register(() =>
{
    var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
    Console.WriteLine($"TaskApiServer listening on {string.Join(", ", addresses)}");
    Console.WriteLine($"[config] key for UserNotification/GetNotificationConfigurations: {configurationKey}");
});

#region Wire protocol

static Reply Ok(object data = null) => new(APIResponseCodeType.Success, data);
static Reply Bad(string error) => new(APIResponseCodeType.BadRequest, Error: error);
static Reply Missing(string what) => new(APIResponseCodeType.NotFound, Error: what + " not found");
static Reply Denied(string error) => new(APIResponseCodeType.Unauthorized, Error: error);

void Api<T>(string route, Func<Ctx, T, Reply> handle, bool anonymous = false) where T : class =>
    app.MapPost("/api/" + route, async (HttpContext http) =>
    {
        var body = await new StreamReader(http.Request.Body).ReadToEndAsync();
        string answer;
        lock (store)
        {
            Reply reply;
            try
            {
                var me = store.FindUser(auth.ValidateToken(http.Request.Headers.Authorization));
                var request = string.IsNullOrWhiteSpace(body) ? null : JsonConvert.DeserializeObject<T>(body, json);
                if (me == null && !anonymous) reply = Denied("Missing, expired or invalid token");
                else if (request == null && typeof(T) != typeof(object)) reply = Bad("A request body is required");
                else reply = handle(new Ctx(me, $"{http.Request.Scheme}://{http.Request.Host}"), request);
            }
            catch (JsonException e)
            {
                reply = Bad("Malformed request: " + e.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine($"[error] {route}: {e}");
                reply = new(APIResponseCodeType.Failure, Error: e.Message);
            }
            var wrapper = reply.Error == null ? new APIResponseWrapper(reply.Data, reply.Code) : new APIResponseWrapper(reply.Error, reply.Code);
            answer = JsonConvert.SerializeObject(wrapper, json);
        }
        http.Response.ContentType = "application/json";
        await http.Response.WriteAsync(answer);
    });

void Call(string route, Func<Ctx, Reply> handle) => Api<object>(route, (c, _) => handle(c));

#endregion

#region Shared checks

void SendVerification(Ctx c, Account account) =>
    Console.WriteLine($"[mail] To {account.Email}: verify your e-mail: GET {c.BaseUrl}/verify?code={auth.NewCode(account.UserId, "verify")}");

Portfolio OwnPortfolio(Ctx c, string id) => store.Portfolios.Find(e => e.Id == id && e.CreatorId == c.Me.Id);
Project OwnProject(Ctx c, string id) => store.Projects.Find(e => e.Id == id && e.CreatorId == c.Me.Id);

// Checks the fields a task edit shares with creation; null when they hold.
Reply CheckTask(Ctx c, BaseTaskRequest r, string recurrenceId)
{
    if (string.IsNullOrWhiteSpace(r.Title)) return Bad("title is required");
    var project = store.FindProject(r.ProjectId);
    if (r.ProjectId != null && (project == null || !store.IsMember(project, c.Me.Id))) return Missing("Project");
    var responsableId = r.ResponsableId ?? c.Me.Id;
    if (store.FindUser(responsableId) == null || !store.CanBeResponsable(responsableId, project, c.Me.Id))
        return Bad("The responsable must be you, a member of the subfolder or one of your contacts");
    if (!store.RecurrenceSteps.ContainsKey(recurrenceId ?? Store.NoRecurrenceId)) return Missing("Recurrence");
    if (recurrenceId != null && recurrenceId != Store.NoRecurrenceId && (r.StartDate == null || r.Deadline == null))
        return Bad("A recurring task needs a start date and a deadline");
    return null;
}

void ApplyTask(Ctx c, TaskItem task, BaseTaskRequest r)
{
    task.Title = r.Title.Trim();
    task.Description = r.Description;
    task.Deadline = r.Deadline;
    task.StartDate = r.StartDate;
    task.Reminder = r.Reminder;
    task.RepeatUntil = r.RepeatUntil;
    task.ProjectId = r.ProjectId;
    task.ResponsableId = r.ResponsableId ?? c.Me.Id;
    task.IsAssignedTask = task.ResponsableId != task.CreatorId;
}

UpdateDatesOfRecurrenceTasksResponse DatesResponse(TaskItem t) => new()
{
    Id = t.Id, Created = t.Created, CommentsCount = store.Comments.Count(e => e.TaskId == t.Id).ToString(), Deadline = t.Deadline,
    FinishDate = t.FinishDate, ProjectId = t.ProjectId, RecurrenceToTaskId = t.RecurrenceToTaskId, Reminder = t.Reminder,
    StartDate = t.StartDate, SubtasksCount = store.Subtasks.Count(e => e.TaskId == t.Id).ToString()
};

// Invitations must name a role and one of the user's accepted contacts; null when they do.
Reply CheckInvitations(Ctx c, IEnumerable<CreateProjectInvitationRequest> invitations)
{
    foreach (var invitation in invitations ?? Enumerable.Empty<CreateProjectInvitationRequest>())
    {
        if (!store.Roles.Any(e => e.Id == invitation.RoleId)) return Missing("Role");
        if (!store.Contacts.Any(e => e.Id == invitation.ContactId && e.IsAcepted && (e.CreatorId == c.Me.Id || e.UserContactId == c.Me.Id)))
            return Missing("Contact");
    }
    return null;
}

List<GetProjectInvitationResponse> Invite(Ctx c, Project project, IEnumerable<CreateProjectInvitationRequest> invitations)
{
    var created = new List<GetProjectInvitationResponse>();
    foreach (var invitation in invitations ?? Enumerable.Empty<CreateProjectInvitationRequest>())
    {
        if (store.CollaboratorsOf(project).Any(e => e.ContactId == invitation.ContactId)) continue;
        var collaborator = new ProjectCollaborator(invitation.ContactId, project.Id, invitation.RoleId);
        store.Collaborators.Add(collaborator);
        store.Notify(store.CollaboratorUserId(collaborator), Store.InvitationReceived, c.Me.Id,
            $"{Store.FullName(c.Me)} te invitó a la subcarpeta «{project.Name}»", project.Id, project.PortfolioId);
        created.Add(new GetProjectInvitationResponse(collaborator.Id, collaborator.RoleId, collaborator.ContactId));
    }
    return created;
}

// A pending invitation of the user, named by the collaborator id or by the project id.
ProjectCollaborator Invitation(Ctx c, string id) => store.Collaborators.FirstOrDefault(e => (e.Id == id || e.ProjectId == id)
    && !store.AcceptedCollaborators.Contains(e.Id) && store.CollaboratorUserId(e) == c.Me.Id);

List<GetSearchUserResponse> ContactsOf(Ctx c, Func<Contact, bool> filter) => store.Contacts
    .Where(e => (e.CreatorId == c.Me.Id || e.UserContactId == c.Me.Id) && filter(e))
    .Select(e => store.SearchUserResponse(store.FindUser(e.CreatorId == c.Me.Id ? e.UserContactId : e.CreatorId), c.Me.Id)).ToList();

List<GetTaskResponse> TaskList(IEnumerable<TaskItem> tasks) => tasks.Select(store.TaskResponse).ToList();

bool CanUseLink(RecurrenceToTask link, string userId) => link.Id != Store.NoRecurrenceToTaskId
    && (store.FindProject(link.ProjectId) is { } p ? store.IsMember(p, userId) : store.SeriesOf(link.Id).All(t => store.CanSee(t, userId)));

Subtask VisibleSubtask(Ctx c, string id) =>
    store.Subtasks.Find(e => e.Id == id) is { } s && store.VisibleTask(s.TaskId, c.Me.Id) != null ? s : null;

#endregion

#region User and Token

Api<SignUpUserRequest>("User/SignUpUser", (c, r) =>
{
    foreach (var (valid, message) in new[] { UserHelpers.CheckValidEmail(r.Email), UserHelpers.CheckValidName(r.FirstName),
                 UserHelpers.CheckValidName(r.LastName), UserHelpers.CheckValidPassword(r.Password) })
        if (!valid) return Bad(message);
    if (auth.FindAccount(r.Email) != null) return Bad("EMAIL_EXISTS");
    var user = new User(DateTime.UtcNow, r.Email.Trim(), null, r.FirstName.Trim(), false, r.LastName.Trim());
    var account = new Account { UserId = user.Id, Email = user.Email };
    auth.SetPassword(account, r.Password);
    auth.Accounts[user.Email.ToLowerInvariant()] = account;
    store.Users.Add(user);
    SendVerification(c, account);
    return Ok(new SignUpUserResponse(user.Id, auth.IssueRefreshToken(user.Id), auth.IssueToken(account)));
}, anonymous: true);

Api<SignInUserWithPasswordRequest>("User/SignInUserWithPassword", (c, r) =>
{
    var account = auth.FindAccount(r.Email);
    if (account == null || !auth.CheckPassword(account, r.Password)) return Denied("INVALID_LOGIN_CREDENTIALS");
    var user = store.FindUser(account.UserId);
    return Ok(new SignInUserResponse(user.FirstName, user.Id, user.LastName, auth.IssueRefreshToken(user.Id), auth.IssueToken(account)));
}, anonymous: true);

Api<SendRestoreUserPasswordRequest>("User/SendRestoreUserPassword", (c, r) =>
{
    var account = auth.FindAccount(r.Email);
    if (account == null) return Missing("EMAIL");
    Console.WriteLine($"[mail] To {account.Email}: restore your password: POST {c.BaseUrl}/restore?code={auth.NewCode(account.UserId, "restore")}&password=<new password>");
    return Ok();
}, anonymous: true);

Call("User/SendVerifyUserEmail", c =>
{
    SendVerification(c, auth.AccountOf(c.Me.Id));
    return Ok();
});

Call("User/UpdateUserStatus", c =>
{
    if (!auth.AccountOf(c.Me.Id).EmailVerified) return Bad("EMAIL_NOT_VERIFIED");
    c.Me.IsVerified = true;
    return Ok(c.Me.IsVerified);
});

Call("User/Delete", c =>
{
    store.RemoveUser(c.Me);
    auth.Accounts.Remove(c.Me.Email.ToLowerInvariant());
    auth.RevokeRefreshTokens(c.Me.Id);
    return Ok();
});

Api<GetUsersBySearchParameterRequest>("User/GetUsersBySearchParameter", (c, r) =>
{
    var text = r.SearchParameter?.Trim();
    if (string.IsNullOrEmpty(text)) return Bad("searchParameter is required");
    return Ok(store.Users.Where(u => u.Id != c.Me.Id && (u.Email.Contains(text, StringComparison.OrdinalIgnoreCase)
            || Store.FullName(u).Contains(text, StringComparison.OrdinalIgnoreCase)))
        .Select(u => store.SearchUserResponse(u, c.Me.Id)).ToList());
});

Api<JObject>("Token/GenerateToken", (c, r) =>
{
    if ((string)r["grant_type"] != "refresh_token") return Bad("grant_type must be refresh_token");
    var account = auth.AccountOf(auth.UserOfRefreshToken((string)r["refresh_token"]));
    return account == null ? Denied("INVALID_REFRESH_TOKEN") : Ok(auth.IssueToken(account));
}, anonymous: true);

#endregion

#region Contact

Api<CreateContactRequest>("Contact/Create", (c, r) =>
{
    var other = store.FindUser(r.UserContactId);
    if (other == null) return Missing("User");
    if (other.Id == c.Me.Id) return Bad("You cannot add yourself");
    if (store.ContactBetween(c.Me.Id, other.Id) != null) return Bad("The contact or invitation already exists");
    var contact = new Contact(DateTime.UtcNow, other.Id, c.Me.Id, false);
    store.Contacts.Add(contact);
    store.Notify(other.Id, Store.ContactRequest, c.Me.Id, $"{Store.FullName(c.Me)} te envió una solicitud de contacto", contact.Id, null);
    return Ok(new CreateContactResponse(contact.Id));
});

Api<AcceptContactInvitationByIdRequest>("Contact/AcceptContactInvitationById", (c, r) =>
{
    var contact = store.Contacts.Find(e => e.Id == r.Id && e.UserContactId == c.Me.Id && !e.IsAcepted);
    if (contact == null) return Missing("Contact invitation");
    contact.IsAcepted = true;
    store.Notify(contact.CreatorId, Store.ContactAccepted, c.Me.Id, $"{Store.FullName(c.Me)} aceptó tu solicitud de contacto", contact.Id, null);
    return Ok();
});

Api<DeleteContactByIdRequest>("Contact/DeleteById", (c, r) =>
{
    var contact = store.Contacts.Find(e => e.Id == r.Id && (e.CreatorId == c.Me.Id || e.UserContactId == c.Me.Id));
    if (contact == null) return Missing("Contact");
    foreach (var collaborator in store.Collaborators.Where(e => e.ContactId == contact.Id).ToList()) store.RemoveCollaborator(collaborator);
    store.Contacts.Remove(contact);
    return Ok();
});

Call("Contact/GetPersonalContacts", c => Ok(ContactsOf(c, e => e.IsAcepted)));
Call("Contact/GetReceivedContactInvitationsByStatus", c => Ok(ContactsOf(c, e => !e.IsAcepted && e.UserContactId == c.Me.Id)));
Call("Contact/GetSentContactInvitationsByStatus", c => Ok(ContactsOf(c, e => !e.IsAcepted && e.CreatorId == c.Me.Id)));

#endregion

#region Notification, NotificationHistory, UserNotification

Api<UpdateNotificationInstallationRequest>("Notification/UpdateNotificationInstallation", (c, r) =>
{
    if (string.IsNullOrWhiteSpace(r.Id)) return Bad("id is required");
    store.Installations[r.Id] = (c.Me.Id, r);
    Console.WriteLine($"[push] installation {r.Id} registered for {string.Join(", ", r.Tags ?? Array.Empty<string>())}");
    return Ok();
});

// Idempotent, as a push hub's delete is: an unknown or foreign installation is left alone.
Api<DeleteNotificationInstallationByIdRequest>("Notification/DeleteNotificationInstallationById", (c, r) =>
{
    if (r.Id != null && store.Installations.TryGetValue(r.Id, out var entry) && entry.UserId == c.Me.Id && store.Installations.Remove(r.Id))
        Console.WriteLine($"[push] installation {r.Id} removed");
    return Ok();
});

Call("NotificationHistory/GetPersonalNotificationHistories", c => Ok(store.NotificationHistories.Where(e => e.UserId == c.Me.Id)
    .OrderByDescending(e => e.Created).Select(e => new NotificationHistoriesResponse(e)).ToList()));

Call("NotificationHistory/GetPendingPersonalNotificationCount", c =>
    Ok(store.NotificationHistories.Count(e => e.UserId == c.Me.Id && !e.IsReviewed)));

Api<UpdateNotificationHistoryRequest>("NotificationHistory/UpdateStatus", (c, r) =>
{
    var notification = store.NotificationHistories.Find(e => e.Id == r.Id && e.UserId == c.Me.Id);
    if (notification == null) return Missing("Notification");
    notification.IsReviewed = true;
    return Ok();
});

// id names the notification kind; one setting per user and kind.
Api<CreateUserNotificationRequest>("UserNotification/CreateUserNotification", (c, r) =>
{
    if (!store.NotificationTypes.Any(e => e.Id == r.Id)) return Missing("Notification");
    var setting = store.UserNotifications.Find(e => e.UserId == c.Me.Id && e.NotificationId == r.Id);
    if (setting == null) store.UserNotifications.Add(setting = new UserNotification(null, true, r.Id, null, c.Me.Id));
    setting.FirstDailyReminder = r.FirstDailyReminder;
    setting.SecondDailyReminder = r.SecondDailyReminder;
    return Ok(new CreateUserNotificationResponse(setting.Id));
});

Api<DeleteUserNotificationByIdRequest>("UserNotification/DeleteUserNotificationById", (c, r) =>
    store.UserNotifications.RemoveAll(e => e.Id == r.Id && e.UserId == c.Me.Id) == 0 ? Missing("User notification") : Ok());

Call("UserNotification/GetUserNotification", c =>
    Ok(store.UserNotifications.Where(e => e.UserId == c.Me.Id).Select(e => new GetUserNotificationResponse(e)).ToList()));

Api<UpdateDailyRemindersOfUserNotificationRequest>("UserNotification/UpdateDailyRemindersOfUserNotification", (c, r) =>
{
    var setting = store.UserNotifications.Find(e => e.Id == r.Id && e.UserId == c.Me.Id);
    if (setting == null) return Missing("User notification");
    setting.FirstDailyReminder = r.FirstDailyReminder;
    setting.SecondDailyReminder = r.SecondDailyReminder;
    return Ok();
});

// For a reminder job: every user's settings, against the key printed at start.
Api<string>("UserNotification/GetNotificationConfigurations", (c, key) => key != configurationKey ? Denied("Invalid key") :
    Ok(store.UserNotifications.Select(e => new { e.Id, e.UserId, store.FindUser(e.UserId)?.Email, e.NotificationId, e.FirstDailyReminder, e.SecondDailyReminder }).ToList()),
    anonymous: true);

#endregion

#region Portfolio

Api<CreatePortfolioRequest>("Portfolio/Create", (c, r) =>
{
    if (string.IsNullOrWhiteSpace(r.Name)) return Bad("name is required");
    var portfolio = new Portfolio(c.Me.Id, r.Name.Trim(), new List<Project>()) { Created = DateTime.UtcNow };
    store.Portfolios.Add(portfolio);
    return Ok(new CreatePortfolioResponse(portfolio.Created, portfolio.Id, portfolio.Name));
});

Api<UpdatePortfolioRequest>("Portfolio/Update", (c, r) =>
{
    var portfolio = OwnPortfolio(c, r.Id);
    if (portfolio == null) return Missing("Portfolio");
    if (string.IsNullOrWhiteSpace(r.Name)) return Bad("name is required");
    portfolio.Name = r.Name.Trim();
    return Ok();
});

Api<DeletePortfolioByIdRequest>("Portfolio/DeleteById", (c, r) =>
{
    var portfolio = OwnPortfolio(c, r.Id);
    if (portfolio == null) return Missing("Portfolio");
    foreach (var project in store.Projects.Where(e => e.PortfolioId == portfolio.Id).ToList()) store.RemoveProject(project, c.Me.Id);
    store.Portfolios.Remove(portfolio);
    return Ok();
});

// Personal: the user's folders and the folders of others that hold a subfolder the user is a member of, with
// those subfolders and, in each, the tasks whose responsible is the user; shared: the user's folders and the
// folders of others that hold a subfolder shared with the user, with the shared subfolders and all their tasks.
Api<GetPersonalPortfoliosByStatusRequest>("Portfolio/GetPersonalPortfoliosByStatus", (c, r) =>
{
    var projects = store.Projects.Where(p => store.IsMember(p, c.Me.Id)).ToList();
    return Ok(store.Portfolios.Where(e => e.CreatorId == c.Me.Id || projects.Any(p => p.PortfolioId == e.Id))
        .Select(e => store.PortfolioResponse(e, projects, r.IsPending, c.Me.Id)).ToList());
});

Api<GetSharedPortfoliosByStatusRequest>("Portfolio/GetSharedPortfoliosByStatus", (c, r) =>
{
    var projects = store.Projects.Where(p => store.IsShared(p) && store.IsMember(p, c.Me.Id)).ToList();
    return Ok(store.Portfolios.Where(e => e.CreatorId == c.Me.Id || projects.Any(p => p.PortfolioId == e.Id))
        .Select(e => store.PortfolioResponse(e, projects, r.IsPending)).ToList());
});

Call("Portfolio/GeInvitationPortfolios", c =>
{
    var projects = store.Projects.Where(p => store.IsInvited(p, c.Me.Id)).ToList();
    return Ok(store.Portfolios.Where(e => projects.Any(p => p.PortfolioId == e.Id)).Select(e => store.PortfolioResponse(e, projects, null)).ToList());
});

#endregion

#region Project and ProjectCollaborator

Api<CreateProjectRequest>("Project/Create", (c, r) =>
{
    if (string.IsNullOrWhiteSpace(r.Name)) return Bad("name is required");
    if (r.PortfolioId != null && OwnPortfolio(c, r.PortfolioId) == null) return Missing("Portfolio");
    if (CheckInvitations(c, r.ProjectInvitations) is { } error) return error;
    var project = new Project(c.Me.Id, r.Name.Trim(), r.PortfolioId, new List<ProjectCollaborator>()) { Created = DateTime.UtcNow };
    store.Projects.Add(project);
    return Ok(new CreateProjectResponse(project.Id, Invite(c, project, r.ProjectInvitations)));
});

Api<UpdateProjectRequest>("Project/Update", (c, r) =>
{
    var project = OwnProject(c, r.Id);
    if (project == null) return Missing("Project");
    if (string.IsNullOrWhiteSpace(r.Name)) return Bad("name is required");
    if (r.PortfolioId != null && OwnPortfolio(c, r.PortfolioId) == null) return Missing("Portfolio");
    project.Name = r.Name.Trim();
    project.PortfolioId = r.PortfolioId;
    return Ok();
});

Api<DeleteProjectByIdRequest>("Project/DeleteById", (c, r) =>
{
    var project = OwnProject(c, r.Id);
    if (project == null) return Missing("Project");
    store.RemoveProject(project, c.Me.Id);
    return Ok();
});

Call("Project/GetAllInvitationProjects", c =>
    Ok(store.Projects.Where(p => store.IsInvited(p, c.Me.Id)).Select(p => store.ProjectResponse(p, null)).ToList()));

Api<GetInvitationProjectsByPortfolioIdRequest>("Project/GetInvitationProjectsByPortfolioId", (c, r) =>
    Ok(store.Projects.Where(p => p.PortfolioId == r.PortfolioId && store.IsInvited(p, c.Me.Id)).Select(p => store.ProjectResponse(p, null)).ToList()));

// Personal: the subfolders the user is a member of, each with the tasks whose responsible is the user.
Api<GetPersonalProjectsByStatusRequest>("Project/GetPersonalProjectsByStatus", (c, r) =>
    Ok(store.Projects.Where(p => store.IsMember(p, c.Me.Id)).Select(p => store.ProjectResponse(p, r.IsPending, c.Me.Id)).ToList()));

// A null portfolioId asks for the subfolders outside any folder.
Api<GetPersonalProjectsByPortfolioIdAndStatusRequest>("Project/GetPersonalProjectsByPortfolioIdAndStatus", (c, r) =>
    Ok(store.Projects.Where(p => p.PortfolioId == r.PortfolioId && store.IsMember(p, c.Me.Id))
        .Select(p => store.ProjectResponse(p, r.IsPending, c.Me.Id)).ToList()));

Api<GetSharedProjectsByPortfolioIdAndStatusRequest>("Project/GetSharedProjectsByPortfolioIdAndStatus", (c, r) =>
    Ok(store.Projects.Where(p => p.PortfolioId == r.PortfolioId && store.IsShared(p) && store.IsMember(p, c.Me.Id))
        .Select(p => store.ProjectResponse(p, r.IsPending)).ToList()));

Api<AcceptOrRejectProjectInvitationByIdRequest>("ProjectCollaborator/AcceptProjectInvitationById", (c, r) =>
{
    var invitation = Invitation(c, r.Id);
    if (invitation == null) return Missing("Project invitation");
    store.AcceptedCollaborators.Add(invitation.Id);
    var project = store.FindProject(invitation.ProjectId);
    store.Notify(project.CreatorId, Store.InvitationAccepted, c.Me.Id,
        $"{Store.FullName(c.Me)} aceptó la invitación a la subcarpeta «{project.Name}»", project.Id, project.PortfolioId);
    return Ok();
});

Api<AcceptOrRejectProjectInvitationByIdRequest>("ProjectCollaborator/RejectProjectInvitationById", (c, r) =>
{
    var invitation = Invitation(c, r.Id);
    if (invitation == null) return Missing("Project invitation");
    store.RemoveCollaborator(invitation);
    var project = store.FindProject(invitation.ProjectId);
    store.Notify(project.CreatorId, Store.InvitationRejectedOrSubfolderDeleted, c.Me.Id,
        $"{Store.FullName(c.Me)} rechazó la invitación a la subcarpeta «{project.Name}»", project.Id, project.PortfolioId);
    return Ok();
});

Api<UpdateProjectCollaboratorsByProjectIdRequest>("ProjectCollaborator/UpdateProjectCollaboratorsByProjectId", (c, r) =>
{
    var project = OwnProject(c, r.ProjectId);
    if (project == null) return Missing("Project");
    var current = store.CollaboratorsOf(project).ToList();
    var toDelete = (r.ProjectCollaboratorsIdToDelete ?? Array.Empty<string>()).Select(id => current.Find(e => e.Id == id)).ToList();
    var toUpdate = (r.ProjectCollaboratorsToUpdate ?? Array.Empty<UpdateProjectCollaboratorRequest>()).Select(e => (Request: e, Collaborator: current.Find(x => x.Id == e.Id))).ToList();
    if (toDelete.Contains(null) || toUpdate.Any(e => e.Collaborator == null)) return Missing("Project collaborator");
    if (toUpdate.Any(e => !store.Roles.Any(x => x.Id == e.Request.RoleId))) return Missing("Role");
    if (CheckInvitations(c, r.ProjectInvitationsToCreate) is { } error) return error;
    foreach (var collaborator in toDelete)
    {
        store.Notify(store.CollaboratorUserId(collaborator), Store.InvitationRejectedOrSubfolderDeleted, c.Me.Id,
            $"{Store.FullName(c.Me)} te quitó de la subcarpeta «{project.Name}»", project.Id, project.PortfolioId);
        store.RemoveCollaborator(collaborator);
    }
    foreach (var (request, collaborator) in toUpdate) collaborator.RoleId = request.RoleId;
    return Ok(Invite(c, project, r.ProjectInvitationsToCreate));
});

#endregion

#region RecurrenceToTask

Api<CreateRecurrenceToTaskRequest>("RecurrenceToTask/Create", (c, r) =>
{
    if (!store.RecurrenceSteps.ContainsKey(r.RecurrenceId ?? "")) return Missing("Recurrence");
    if (r.ProjectId != null && !(store.FindProject(r.ProjectId) is { } p && store.IsMember(p, c.Me.Id))) return Missing("Project");
    var link = new RecurrenceToTask(r.ProjectId, r.RecurrenceId);
    store.RecurrenceToTasks.Add(link);
    return Ok(new CreateRecurrenceToTaskResponse(link.Id, link.RecurrenceId));
});

// Takes the recurrence away; its tasks stay, as single tasks.
Api<DeleteRecurrenceToTaskByIdRequest>("RecurrenceToTask/DeleteById", (c, r) =>
{
    var link = store.RecurrenceToTasks.Find(e => e.Id == r.Id);
    if (link == null || !CanUseLink(link, c.Me.Id)) return Missing("Recurrence to task");
    foreach (var task in store.SeriesOf(link.Id).ToList())
    {
        task.RecurrenceToTaskId = Store.NoRecurrenceToTaskId;
        task.IsTheLast = false;
    }
    store.RecurrenceToTasks.Remove(link);
    return Ok();
});

// Route GetByTaskId, request GetRecurrenceToTaskByIdRequest: the id of a task, or of the link itself.
Api<GetRecurrenceToTaskByIdRequest>("RecurrenceToTask/GetByTaskId", (c, r) =>
{
    var linkId = store.VisibleTask(r.Id, c.Me.Id)?.RecurrenceToTaskId ?? r.Id;
    var link = store.RecurrenceToTasks.Find(e => e.Id == linkId);
    return link == null || (link.Id != Store.NoRecurrenceToTaskId && !CanUseLink(link, c.Me.Id))
        ? Missing("Recurrence to task") : Ok(new GetRecurrenceToTaskResponse(link));
});

Api<UpdateRecurrenceToTaskRequest>("RecurrenceToTask/Update", (c, r) =>
{
    var link = store.RecurrenceToTasks.Find(e => e.Id == r.Id);
    if (link == null || !CanUseLink(link, c.Me.Id)) return Missing("Recurrence to task");
    if (!store.RecurrenceSteps.ContainsKey(r.RecurrenceId ?? "")) return Missing("Recurrence");
    if (r.ProjectId != null && !(store.FindProject(r.ProjectId) is { } p && store.IsMember(p, c.Me.Id))) return Missing("Project");
    link.ProjectId = r.ProjectId;
    link.RecurrenceId = r.RecurrenceId;
    return Ok();
});

#endregion

#region Task

Api<CreateTaskRequest>("Task/Create", (c, r) =>
{
    if (CheckTask(c, r, r.RecurrenceId) is { } error) return error;
    var task = new TaskItem(c.Me.Id, null, null, r.IsFinish ? DateTime.UtcNow : null, false, r.IsTheLast ?? false, null, null, null, null, null, null, null)
        { Created = DateTime.UtcNow };
    ApplyTask(c, task, r);
    var series = store.AddSeries(task, r.RecurrenceId);
    foreach (var occurrence in series) store.History(occurrence, c.Me.Id, "creó la tarea");
    store.Notify(task.ResponsableId, Store.ReceivedTask, c.Me.Id, $"{Store.FullName(c.Me)} te asignó la tarea «{task.Title}»"
        + (series.Count > 1 ? $" ({series.Count} repeticiones)" : ""), task.Id, task.ProjectId);
    return Ok(series.Select(t => new CreateTaskResponse(t.Created, t.Deadline, t.IsTheLast, t.Id, t.RecurrenceToTaskId, t.Reminder, t.StartDate)).ToList());
});

Api<DeleteTaskByIdRequest>("Task/DeleteById", (c, r) =>
{
    var task = store.VisibleTask(r.Id, c.Me.Id);
    if (task == null) return Missing("Task");
    store.RemoveTask(task);
    return Ok();
});

Api<DeleteTasksByRecurrenceToTaskIdRequest>("Task/DeleteTasksByRecurrenceToTaskId", (c, r) =>
{
    if (r.RecurrenceToTaskId == null || r.RecurrenceToTaskId == Store.NoRecurrenceToTaskId) return Bad("recurrenceToTaskId names no series");
    var series = store.SeriesOf(r.RecurrenceToTaskId).Where(t => store.CanSee(t, c.Me.Id)).ToList();
    if (series.Count == 0) return Missing("Recurrence to task");
    var deleted = series.Select(t => new DeleteTasksByRecurrenceToTaskIdResponse
    {
        Id = t.Id, Created = t.Created, Deadline = t.Deadline.GetValueOrDefault(), FinishDate = t.FinishDate,
        PortfolioId = store.FindProject(t.ProjectId)?.PortfolioId, ProjectId = t.ProjectId,
        RecurrenceToTaskId = t.RecurrenceToTaskId, StartDate = t.StartDate.GetValueOrDefault()
    }).ToList();
    foreach (var task in series) store.RemoveTask(task);
    return Ok(deleted);
});

Call("Task/GetAllPersonalTasks", c => Ok(TaskList(store.Tasks.Where(t => t.CreatorId == c.Me.Id || t.ResponsableId == c.Me.Id))));

Api<GetAssignedTasksByStatusRequest>("Task/GetAssignedTasksByStatus", (c, r) => Ok(TaskList(store.Tasks.Where(t =>
    t.CreatorId == c.Me.Id && t.ResponsableId != null && t.ResponsableId != c.Me.Id && Store.MatchesStatus(t, r.IsPending)))));

Api<GetReceivedTasksByStatusRequest>("Task/GetReceivedTasksByStatus", (c, r) => Ok(TaskList(store.Tasks.Where(t =>
    t.ResponsableId == c.Me.Id && t.CreatorId != c.Me.Id && Store.MatchesStatus(t, r.IsPending)))));

// The tasks of the subfolder whose responsible is the user; a null projectId asks for those outside any subfolder.
Api<GetPersonalTasksByProjectIdAndStatusRequest>("Task/GetPersonalTasksByProjectIdAndStatus", (c, r) =>
{
    var project = store.FindProject(r.ProjectId);
    if (r.ProjectId != null && (project == null || !store.IsMember(project, c.Me.Id))) return Missing("Project");
    return Ok(TaskList(store.Tasks.Where(t => t.ProjectId == r.ProjectId && t.ResponsableId == c.Me.Id && Store.MatchesStatus(t, r.IsPending))));
});

Api<GetTasksByProjectIdRequest>("Task/GetTasksByProjectId", (c, r) =>
{
    var project = store.FindProject(r.ProjectId);
    if (project == null || !store.IsMember(project, c.Me.Id)) return Missing("Project");
    return Ok(TaskList(store.Tasks.Where(t => t.ProjectId == project.Id)));
});

Api<GetTasksByRecurrenceToTaskIdRequest>("Task/GetTasksByRecurrenceToTaskId", (c, r) =>
    Ok(TaskList(store.SeriesOf(r.RecurrenceToTaskId).Where(t => store.CanSee(t, c.Me.Id)))));

// This occurrence only; with the "none" recurrence it leaves its series.
Api<UpdateTaskRequest>("Task/Update", (c, r) =>
{
    var task = store.VisibleTask(r.Id, c.Me.Id);
    if (task == null) return Missing("Task");
    if (CheckTask(c, r, null) is { } error) return error;
    var before = task.Clone();
    ApplyTask(c, task, r);
    if ((r.RecurrenceId ?? Store.NoRecurrenceId) == Store.NoRecurrenceId && task.RecurrenceToTaskId != Store.NoRecurrenceToTaskId)
    {
        task.RecurrenceToTaskId = Store.NoRecurrenceToTaskId;
        task.IsTheLast = false;
        store.History(task, c.Me.Id, "quitó la tarea de su serie");
    }
    store.MarkLast(before.RecurrenceToTaskId);
    store.RecordChanges(before, task, c.Me.Id);
    return Ok(store.TaskResponse(task));
});

// Rewrites the series from this task: its other pending occurrences go, finished ones stay as single
// tasks, and new occurrences follow the (new) recurrence.
Api<UpdateTaskRequest>("Task/UpdateAllRecurrenceTasks", (c, r) =>
{
    var task = store.VisibleTask(r.Id, c.Me.Id);
    if (task == null) return Missing("Task");
    if (CheckTask(c, r, r.RecurrenceId) is { } error) return error;
    var before = task.Clone();
    var link = store.RecurrenceToTasks.Find(e => e.Id == task.RecurrenceToTaskId && e.Id != Store.NoRecurrenceToTaskId);
    foreach (var other in store.SeriesOf(task.RecurrenceToTaskId).Where(e => e != task).ToList())
    {
        if (other.FinishDate == null) store.RemoveTask(other);
        else (other.RecurrenceToTaskId, other.IsTheLast) = (Store.NoRecurrenceToTaskId, false);
    }
    ApplyTask(c, task, r);
    store.Tasks.Remove(task);
    var series = store.AddSeries(task, r.RecurrenceId, link);
    if (link != null && task.RecurrenceToTaskId != link.Id) store.RecurrenceToTasks.Remove(link);
    store.History(task, c.Me.Id, "actualizó la serie de tareas");
    store.RecordChanges(before, task, c.Me.Id);
    foreach (var occurrence in series.Skip(1)) store.History(occurrence, c.Me.Id, "creó la tarea");
    return Ok(series.Select(DatesResponse).ToList());
});

Api<UpdatePrincipalPropertiesOfRecurrenceTasksRequest>("Task/UpdatePrincipalPropertiesOfRecurrenceTasks", (c, r) =>
{
    var series = store.SeriesOf(r.RecurrenceToTaskId).ToList();
    if (series.Count == 0 || !series.All(t => store.CanSee(t, c.Me.Id))) return Missing("Recurrence to task");
    var first = series[0];
    if (CheckTask(c, new UpdateTaskRequest { Title = r.Title, ProjectId = r.ProjectId, ResponsableId = r.ResponsableId }, null) is { } error) return error;
    foreach (var task in series)
    {
        var before = task.Clone();
        (task.Title, task.Description, task.ProjectId) = (r.Title.Trim(), r.Description, r.ProjectId);
        task.ResponsableId = r.ResponsableId ?? c.Me.Id;
        task.IsAssignedTask = task.ResponsableId != task.CreatorId;
        store.RecordChanges(before, task, c.Me.Id, notify: task == first);
    }
    store.RecurrenceToTasks.Find(e => e.Id == r.RecurrenceToTaskId).ProjectId = r.ProjectId;
    return Ok(series.Select(t => new UpdatePrincipalPropertiesOfRecurrenceTasksResponse
    {
        Id = t.Id, Created = t.Created, CommentsCount = store.Comments.Count(e => e.TaskId == t.Id).ToString(),
        Deadline = t.Deadline.GetValueOrDefault(), FinishDate = t.FinishDate, ProjectId = t.ProjectId, RecurrenceToTaskId = t.RecurrenceToTaskId,
        RepeatUntil = t.RepeatUntil.GetValueOrDefault(), ResponsableId = t.ResponsableId, StartDate = t.StartDate.GetValueOrDefault(),
        SubtasksCount = store.Subtasks.Count(e => e.TaskId == t.Id).ToString()
    }).ToList());
});

// Finishes a pending task, or takes a finished one back to pending.
Api<UpdateFinishDateInTaskRequest>("Task/UpdateFinishDate", (c, r) =>
{
    var task = store.VisibleTask(r.Id, c.Me.Id);
    if (task == null) return Missing("Task");
    task.FinishDate = task.FinishDate == null ? DateTime.UtcNow : null;
    store.History(task, c.Me.Id, task.FinishDate == null ? "reabrió la tarea" : "finalizó la tarea");
    return Ok(new UpdateFinishDateInTaskResponse(task.FinishDate));
});

#endregion

#region Subtask, TaskComment, TaskHistory

Api<CreateSubtaskRequest>("Subtask/Create", (c, r) =>
{
    var task = store.VisibleTask(r.TaskId, c.Me.Id);
    if (task == null) return Missing("Task");
    if (string.IsNullOrWhiteSpace(r.Title)) return Bad("title is required");
    var subtask = new Subtask(c.Me.Id, r.Deadline, r.Description, r.IsFinish ? DateTime.UtcNow : null, r.StartDate, task.Id, r.Title.Trim())
        { Created = DateTime.UtcNow };
    store.Subtasks.Add(subtask);
    store.History(task, c.Me.Id, $"agregó la subtarea «{subtask.Title}»");
    return Ok(new CreateSubtaskResponse(subtask.Created, subtask.Id));
});

Api<DeleteSubtaskByIdRequest>("Subtask/DeleteById", (c, r) =>
{
    var subtask = VisibleSubtask(c, r.Id);
    if (subtask == null) return Missing("Subtask");
    store.Subtasks.Remove(subtask);
    store.History(store.VisibleTask(subtask.TaskId, c.Me.Id), c.Me.Id, $"eliminó la subtarea «{subtask.Title}»");
    return Ok();
});

Api<GetSubtasksByTaskIdRequest>("Subtask/GetByTaskId", (c, r) => store.VisibleTask(r.TaskId, c.Me.Id) == null ? Missing("Task")
    : Ok(store.Subtasks.Where(e => e.TaskId == r.TaskId).Select(e => new GetSubtaskResponse(e)).ToList()));

Api<UpdateSubtaskRequest>("Subtask/Update", (c, r) =>
{
    var subtask = VisibleSubtask(c, r.Id);
    if (subtask == null) return Missing("Subtask");
    if (string.IsNullOrWhiteSpace(r.Title)) return Bad("title is required");
    (subtask.Title, subtask.Description, subtask.Deadline, subtask.StartDate) = (r.Title.Trim(), r.Description, r.Deadline, r.StartDate);
    (subtask.LastModified, subtask.LastModifierId) = (DateTime.UtcNow, c.Me.Id);
    store.History(store.VisibleTask(subtask.TaskId, c.Me.Id), c.Me.Id, $"editó la subtarea «{subtask.Title}»");
    return Ok();
});

Api<UpdateFinishDateInSubtaskRequest>("Subtask/UpdateFinishDate", (c, r) =>
{
    var subtask = VisibleSubtask(c, r.Id);
    if (subtask == null) return Missing("Subtask");
    subtask.FinishDate = subtask.FinishDate == null ? DateTime.UtcNow : null;
    store.History(store.VisibleTask(subtask.TaskId, c.Me.Id), c.Me.Id,
        $"{(subtask.FinishDate == null ? "reabrió" : "finalizó")} la subtarea «{subtask.Title}»");
    return Ok(new UpdateFinishDateInSubtaskResponse(subtask.FinishDate));
});

Api<CreateTaskCommentRequest>("TaskComment/Create", (c, r) =>
{
    var task = store.VisibleTask(r.TaskId, c.Me.Id);
    if (task == null) return Missing("Task");
    if (string.IsNullOrWhiteSpace(r.Comment)) return Bad("comment is required");
    var comment = new TaskComment(r.Comment.Trim(), c.Me.Id, task.Id) { Created = DateTime.UtcNow };
    store.Comments.Add(comment);
    store.History(task, c.Me.Id, "comentó la tarea");
    return Ok(new CreateTaskCommentResponse(comment.Created, comment.Id));
});

// The writer of a comment, or the task's creator, may delete it.
Api<DeleteTaskCommentByIdRequest>("TaskComment/DeleteById", (c, r) =>
{
    var comment = store.Comments.Find(e => e.Id == r.Id);
    var task = comment == null ? null : store.VisibleTask(comment.TaskId, c.Me.Id);
    if (task == null || (comment.CreatorId != c.Me.Id && task.CreatorId != c.Me.Id)) return Missing("Comment");
    store.Comments.Remove(comment);
    store.History(task, c.Me.Id, "eliminó un comentario");
    return Ok();
});

Api<GetTaskCommentsByTaskIdRequest>("TaskComment/GetByTaskId", (c, r) => store.VisibleTask(r.TaskId, c.Me.Id) == null ? Missing("Task")
    : Ok(store.Comments.Where(e => e.TaskId == r.TaskId).Select(e =>
        new GetTaskCommentResponse(e.Comment, e.Created, Store.FullName(store.FindUser(e.CreatorId)), e.CreatorId, e.Id)).ToList()));

Api<GetTaskHistoriesByTaskIdRequest>("TaskHistory/GetByTaskId", (c, r) => store.VisibleTask(r.TaskId, c.Me.Id) == null ? Missing("Task")
    : Ok(store.Histories.Where(e => e.TaskId == r.TaskId).OrderBy(e => e.Created).Select(e => new GetTaskHistoryResponse(e.Content, e.Created)).ToList()));

#endregion

#region Completing the printed mails

app.MapGet("/verify", (string code) =>
{
    lock (store)
    {
        var account = auth.AccountOf(auth.TakeCode(code, "verify"));
        if (account == null) return Results.BadRequest("Invalid or expired code");
        account.EmailVerified = true;
        Console.WriteLine($"[mail] {account.Email} verified");
        return Results.Text($"E-mail {account.Email} verified.\n");
    }
});

app.MapPost("/restore", (string code, string password) =>
{
    lock (store)
    {
        var (valid, message) = UserHelpers.CheckValidPassword(password);
        if (!valid) return Results.BadRequest(message);
        var account = auth.AccountOf(auth.TakeCode(code, "restore"));
        if (account == null) return Results.BadRequest("Invalid or expired code");
        auth.SetPassword(account, password);
        auth.RevokeRefreshTokens(account.UserId);
        Console.WriteLine($"[mail] password of {account.Email} restored");
        return Results.Text($"Password of {account.Email} changed.\n");
    }
});

#endregion

app.Run();

record Ctx(User Me, string BaseUrl);

record Reply(APIResponseCodeType Code, object Data = null, string Error = null);
