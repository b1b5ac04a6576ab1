// Stands in for the bank's mobile server: the wire protocol of the DrameLix client (WebApiControllerContext,
// WebApiClient) read from the other side, and the dispatch to the I*Controller implementations.
using System.Collections.Concurrent;
using System.Reflection;
using Newtonsoft.Json;
using NorroTor;
using NorroTor.Extensions;
using QuaroNo;
using QuaroNo.Exceptions;
using QuaroNo.Helpers;
using QuaroNo.Request;
using QuaroNo.Response;
using QuaroNo.Serialization;
using QuaroNo.Serialization.Json;

namespace BankServer;

/// <summary>
/// One client session: its id, the server's RSA key pair of the handshake, the client's AES key and the endpoint
/// key once established (from then on requests, names and answers are encrypted), and who is logged in.
/// </summary>
public class ServerSession
{
    public string Id { get; } = Guid.NewGuid().ToString("N");
    public System.Security.Cryptography.RSAParameters KeyPair { get; set; }
    public byte[] EncryptionKey { get; set; }
    public byte[] EndpointKey { get; set; }
    public bool Encrypted { get; set; }
    public bool EncryptFromNextCall { get; set; }
    public DateTime LastCall { get; set; } = DateTime.Now;

    public Customer Customer { get; set; }
    public Subscription Subscription { get; set; }
    public Installation Installation { get; set; }
    /// <summary>Logged in without a signature for a third party's request: only that request's consent may follow.</summary>
    public bool Xs2aOnly { get; set; }
    /// <summary>The user the log-in challenge was given to, before the signature is checked.</summary>
    public Installation LoggingIn { get; set; }
    public Registration Registration { get; set; }
    public PendingSignature PendingSignature { get; set; }
    /// <summary>What a check step validated, by the id it gave, until the step that stores or signs it.</summary>
    public Dictionary<string, object> Validated { get; } = new();
}

/// <summary>
/// An action refused: sent back as the app's error wrapper (ControllerActionExceptionWrapper of GeneralResultCode).
/// </summary>
public class ActionRefusedException(string message) : Exception(message);

public class Server
{
    /// <summary>A session ends after this long without a call.</summary>
    public static readonly TimeSpan SessionLifetime = TimeSpan.FromMinutes(15);

    private readonly ConcurrentDictionary<string, ServerSession> _sessions = new();
    private readonly ISerializationProvider _json = new JsonSerializationProvider();
    private readonly Dictionary<string, Type> _controllers;

    public Server(Bank bank)
    {
        Bank = bank;
        var contracts = typeof(ZalriFen.Frontend.Shared.Modules.Session.Interfaces.ISessionController).Assembly;
        var implementations = typeof(Server).Assembly.GetTypes().Where(type => type.IsClass && !type.IsAbstract).ToList();
        _controllers = contracts.GetTypes()
            .Where(type => type.IsInterface && typeof(IController).IsAssignableFrom(type))
            .Select(type => (Name: ControllerHelper.GetControllerName(type), Implementation: implementations.FirstOrDefault(type.IsAssignableFrom)))
            .Where(pair => pair.Implementation != null)
            .ToDictionary(pair => pair.Name, pair => pair.Implementation);
    }

    public Bank Bank { get; }

    public static ISecurityApi Security { get; } = new SecurityApi(new SecurityApiConfig(true));

    public ServerSession NewSession()
    {
        var session = new ServerSession { KeyPair = Security.GenerateKeyPair() };
        _sessions[session.Id] = session;
        return session;
    }

    /// <summary>
    /// One POST: the session wrapper, its (decrypted) controller-action wrapper, the action's request; the answer is
    /// the action's response, or the error wrapper, encrypted once the session is. A session the server does not
    /// know (any more) gets 401.
    /// </summary>
    public async Task<(int Status, string Reason, byte[] Body)> Handle(byte[] body)
    {
        var wrapper = Read<SessionRequestWrapper>(body);
        ServerSession session = null;
        if (!string.IsNullOrEmpty(wrapper?.SessionId) && (!_sessions.TryGetValue(wrapper.SessionId, out session) || DateTime.Now - session.LastCall > SessionLifetime))
        {
            _sessions.TryRemove(wrapper.SessionId, out _);
            return (401, "Session expired", []);
        }

        var encrypted = session?.Encrypted == true;
        object response;
        try
        {
            var inner = encrypted ? Security.For(wrapper.Content).DecryptAes(Key(session.EncryptionKey).Key, Key(session.EncryptionKey).Iv).AsByteArray() : wrapper.Content;
            var call = Read<ControllerActionRequestWrapper>(inner);
            var controllerName = encrypted ? Name(session, call.ControllerId) : call.ControllerId;
            var actionName = encrypted ? Name(session, call.ActionId) : call.ActionId;
            if (session != null)
            {
                session.LastCall = DateTime.Now;
            }

            response = await Dispatch(session, controllerName, actionName, call.Content);
        }
        catch (ActionRefusedException refused)
        {
            response = Refusal(refused.Message);
        }

        var reply = response is ControllerActionExceptionWrapper
            ? System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(response, typeof(object), (JsonSerializerSettings)null))
            : Write(response);
        if (encrypted)
        {
            var key = Key(session.EncryptionKey);
            reply = Security.For(reply).EncryptAes(key.Key, key.Iv).AsByteArray();
        }
        else if (session?.EncryptFromNextCall == true)
        {
            session.Encrypted = true;
        }

        return (200, null, reply);
    }

    private async Task<object> Dispatch(ServerSession session, string controllerName, string actionName, byte[] content)
    {
        if (!_controllers.TryGetValue(controllerName ?? string.Empty, out var implementation))
        {
            throw new ActionRefusedException($"Unknown controller {controllerName}.");
        }

        var contract = implementation.GetInterfaces().First(type => ControllerHelper.GetControllerName(type) == controllerName);
        var method = contract.GetMethod(actionName ?? string.Empty) ?? throw new ActionRefusedException($"Unknown action {controllerName}.{actionName}.");
        if (session == null && !(contract == typeof(ZalriFen.Frontend.Shared.Modules.Session.Interfaces.ISessionController) && actionName is "CheckSupported" or "StartSession")
            && contract != typeof(ZalriFen.Frontend.Shared.Modules.Error.Interfaces.IErrorController))
        {
            throw new ActionRefusedException("Start a session first.");
        }

        if (session?.Xs2aOnly == true && contract.Namespace!.Split('.')[^2] is not ("XS2A" or "Consents" or "LoginPKI" or "Session" or "Logout" or "Error"))
        {
            throw new ActionRefusedException("Only the third party's request may be handled in this session.");
        }

        var request = Read(content, method.GetParameters()[0].ParameterType);
        var controller = Activator.CreateInstance(implementation, this, session);
        try
        {
            Task task;
            lock (Bank)
            {
                task = (Task)method.Invoke(controller, [request]);
            }

            await task;
            return task.GetType().GetProperty("Result")!.GetValue(task);
        }
        catch (TargetInvocationException exception) when (exception.InnerException is ActionRefusedException refused)
        {
            throw refused;
        }
    }

    private static ControllerActionExceptionWrapper Refusal(string message) => new()
    {
        EnumFullName = typeof(GeneralResultCode).AssemblyQualifiedName,
        ErrorCode = (int)GeneralResultCode.Error,
        Message = message
    };

    private static SymmetricKeyWithIv Key(byte[] exported) => Security.ImportSymmetricKey(exported);

    private static string Name(ServerSession session, string encryptedName)
    {
        var key = Key(session.EndpointKey);
        return Security.For(encryptedName).DecodeBase64().DecryptAes(key.Key, key.Iv).AsString();
    }

    private T Read<T>(byte[] bytes) => (T)Read(bytes, typeof(T));

    private object Read(byte[] bytes, Type type)
    {
        using var stream = new MemoryStream(bytes ?? []);
        return _json.Deserialize(stream, type);
    }

    private byte[] Write(object value)
    {
        using var stream = new MemoryStream();
        _json.Serialize(stream, value);
        return stream.ToArray();
    }
}

/// <summary>
/// Base of the controllers: the bank, the caller's session and who is logged in on it.
/// </summary>
public abstract partial class BankController(Server server, ServerSession session)
{
    protected Server Server { get; } = server;
    protected Bank Bank => Server.Bank;
    protected ServerSession Session { get; } = session;

    protected Customer Customer => Session?.Customer ?? throw new ActionRefusedException("Log in first.");

    protected Subscription Subscription => Session?.Subscription ?? (Session?.Customer != null
        ? throw new ActionRefusedException("Choose a subscription first.")
        : throw new ActionRefusedException("Log in first."));

    protected static Task<T> Done<T>(T response) => Task.FromResult(response);

    /// <summary>An error message of the bank for the user.</summary>
    protected static MessageModel Error(string text, string title = "Not possible") =>
        new() { Type = MessageWidgetType.ERROR, DisplayType = MessageDisplayType.POPUP, Title = title, Text = text };

    protected static MessageModel Info(string text, string title = null) =>
        new() { Type = MessageWidgetType.INFO, DisplayType = MessageDisplayType.INLINE_TEXT, Title = title, Text = text };

    /// <summary>An account of the subscription by IBAN or BBAN (spaces and dashes aside); refused when not its own.</summary>
    protected Account OwnAccount(string number) =>
        Subscription.Accounts.FirstOrDefault(account => account.Is(number)) ?? throw new ActionRefusedException($"Account {number} is not one of this subscription.");
}
