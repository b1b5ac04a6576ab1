/*
 * Runs a SessionClient over WebApiClient and AndroidHttpClient against an HttpListener on a free
 * loopback port. Each test sets _server to decide how the bank answers a posted body. The Answer
 * loop reads every request, hands the body to _server, and writes the status, reason header and
 * body, or breaks off the answer when _server returns null. Tests unpack the nested session and
 * controller-action wrappers, with or without AES under the session and endpoint keys. They also
 * check how refused keys, typed action errors, transport failures, lost networks and renewed
 * sessions reach the caller. The device's online state is process-wide and is set per test.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DrameLix.Communication;
using DrameLix.Platforms.Android.Communication;
using DrameLix.Communication.Http;
using DrameLix.Controller;
using DrameLix.Logging;
using DrameLix.Session;
using Newtonsoft.Json;
using NorroTor;
using NorroTor.Extensions;
using QuaroNo.Exceptions;
using QuaroNo.Request;
using QuaroNo.Response;
using QuaroNo.Serialization.Json;
using QuaroNo.Mobile.Update;
using ZalriFen.Frontend.Shared.Modules.Session.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;
using Xunit;

// One class: JsonSerializationProvider sets the process-wide JsonConvert.DefaultSettings, and the
// network state below is process-wide too.
/// <summary>
/// The app's web client over the project's own transport (AndroidHttpClient, as hosts/BankApp uses it) to a bank
/// answering over HTTP on this machine (a listener on a free port, each test saying how it answers), on the console
/// device's network (stubs/MauiDevice).
/// </summary>
public class WebApiClientTests : IDisposable
{
    private readonly ISecurityApi _securityApi = new SecurityApi(new SecurityApiConfig(true));
    private readonly JsonSerializationProvider _serializer = new JsonSerializationProvider(true, new KnowTypesBinder());
    private readonly Session _session = new Session();
    private readonly MobileHttpConfig _config;
    private readonly HttpListener _listener = new HttpListener();
    /// <summary>How the bank answers a posted body: a reply, or null to break the connection off.</summary>
    private Func<byte[], Task<Reply>> _server;

    /// <summary>
    /// A non-null ReasonPhrase is sent in the mobile-reason-phrase header, which the client reads
    /// back into WebApiClientException.ReasonPhrase.
    /// </summary>
    private record Reply(int Status, byte[] Body, string ReasonPhrase = null);

    static WebApiClientTests()
    {
        // The console device gives MAUI its platform services (its network among them); made on a thread of its own,
        // which it takes as its main thread.
        var init = new Thread(() => MauiDevice.Device.Init("DrameLix.Tests"));
        // Join holds the first use of the class until the device has initialized, so every test
        // runs on an initialized device.
        init.Start();
        init.Join();
    }

    public WebApiClientTests()
    {
        // Online is reset here because tests that go offline leave that state behind for the next
        // test.
        MauiDevice.Device.SetOnline(true);
        var port = FreePort();
        _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        _listener.Start();
        // The loop runs detached for the whole test and ends when Dispose closes the listener,
        // which throws out of GetContextAsync.
        _ = Answer();
        _config = new MobileHttpConfig
        {
            Url = new Uri($"http://127.0.0.1:{port}/"), Timeout = 5000, RequireHttps = false, SerializationProvider = _serializer, CultureInfo = new CultureInfo("nl-BE")
        };
        // The encrypted test checks this id in the outer wrapper, and the renewal test replaces it
        // during a call.
        _session.SetSessionId("s-1");
    }

    public void Dispose() => _listener.Close();

    /// <summary>
    /// Binding to port 0 makes the system pick a free port, and stopping the probe frees it for the
    /// HttpListener.
    /// </summary>
    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// Requests are handled one at a time, and _server is read for each request, so a test may set
    /// it after construction.
    /// </summary>
    private async Task Answer()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception exception) when (exception is HttpListenerException or ObjectDisposedException)
            {
                return;
            }

            using var body = new MemoryStream();
            // The whole body is read before _server sees it, so _server always gets the complete
            // posted bytes.
            await context.Request.InputStream.CopyToAsync(body);
            var reply = await _server(body.ToArray());
            if (reply == null)
            {
                // The connection breaks off in the middle of the answer.
                context.Response.ContentLength64 = 100;
                await context.Response.OutputStream.WriteAsync(new byte[10]);
                context.Response.Abort();
                continue;
            }

            context.Response.StatusCode = reply.Status;
            if (reply.ReasonPhrase != null)
            {
                context.Response.Headers.Add("mobile-reason-phrase", reply.ReasonPhrase);
            }

            // A null body becomes an empty array, so a status-only reply such as the 503 still
            // closes normally.
            await context.Response.OutputStream.WriteAsync(reply.Body ?? []);
            context.Response.Close();
        }
    }

    /// <summary>
    /// A fresh client is built for each call, so changes made to _config or _session before the
    /// call take effect.
    /// </summary>
    private SessionClient Client() => new SessionClient(new WebApiClient(new AndroidHttpClient(), _config, _securityApi, _session, new LogHandler()));

    /// <summary>
    /// The key is 32 random bytes and the IV 16, exported in the form that ImportSymmetricKey and
    /// the session setters take.
    /// </summary>
    private byte[] NewKey() => _securityApi.ExportSymmetricKey(new SymmetricKeyWithIv(_securityApi.GenerateRandomBytes(32), _securityApi.GenerateRandomBytes(16)));

    /// <summary>
    /// Server-side AES with the same SecurityApi, used both to open what the client sent and to
    /// encrypt replies.
    /// </summary>
    private byte[] Aes(byte[] data, byte[] exportedKey, bool encrypt)
    {
        var key = _securityApi.ImportSymmetricKey(exportedKey);
        var context = _securityApi.For(data);
        return (encrypt ? context.EncryptAes(key.Key, key.Iv) : context.DecryptAes(key.Key, key.Iv)).AsByteArray();
    }

    private byte[] Serialize(object value)
    {
        using var stream = new MemoryStream();
        _serializer.Serialize(stream, value);
        return stream.ToArray();
    }

    private T Deserialize<T>(byte[] bytes) => (T)_serializer.Deserialize(new MemoryStream(bytes), typeof(T));

    private static Task<Reply> Ok(byte[] body) => Task.FromResult(new Reply(200, body));

    private Task<CheckSupportedResponse> CallCheckSupported() =>
        Client().CheckSupported(new CheckSupportedRequest { DeviceInfo = new DeviceInfo { DeviceName = "phone" }, AppInfo = new AppInfo { AppName = "bank" } });

    [Fact]
    public async Task ACallTravelsEncryptedInItsEnvelopeAndTheAnswerComesBack()
    {
        var key = NewKey();
        var endpointKey = NewKey();
        _session.SetEncryptionKey(key);
        _session.SetEndpointKey(endpointKey);
        _session.SetOutgoingEncryptionMode(true);
        _session.SetIncomingEncryptionMode(true);
        _session.SetEndpointMode(true);
        string controller = null, action = null, deviceName = null;

        _server = body =>
        {
            var outer = Deserialize<SessionRequestWrapper>(body);
            Assert.Equal("s-1", outer.SessionId);
            // The session wrapper itself is readable, but its content is encrypted, so the action
            // name must not appear in it.
            Assert.DoesNotContain("CheckSupported", Encoding.UTF8.GetString(outer.Content));
            var inner = Deserialize<ControllerActionRequestWrapper>(Aes(outer.Content, key, false));
            // Controller and action ids arrive Base64 encoded and encrypted under the endpoint
            // key, not under the session key.
            controller = Encoding.UTF8.GetString(Aes(Convert.FromBase64String(inner.ControllerId), endpointKey, false));
            action = Encoding.UTF8.GetString(Aes(Convert.FromBase64String(inner.ActionId), endpointKey, false));
            deviceName = Deserialize<CheckSupportedRequest>(inner.Content).DeviceInfo.DeviceName;
            // The reply is encrypted under the session key, which the client needs because
            // incoming encryption is on.
            return Ok(Aes(Serialize(new CheckSupportedResponse { AllowAccess = true, AppStoreUrl = "store" }), key, true));
        };

        var response = await CallCheckSupported();

        // The names come from SessionClient's ISessionController and its CheckSupported member.
        Assert.Equal(("Session", "CheckSupported", "phone"), (controller, action, deviceName));
        Assert.True(response.AllowAccess);
        Assert.Equal("store", response.AppStoreUrl);
    }

    // Encryption off: names and bodies travel readable.
    [Fact]
    public async Task PlainSession_SendsReadableNames()
    {
        _server = body =>
        {
            var inner = Deserialize<ControllerActionRequestWrapper>(Deserialize<SessionRequestWrapper>(body).Content);
            // With no encryption mode set, both wrappers are plain serialized JSON and the ids are
            // the bare names.
            Assert.Equal(("Session", "CheckSupported"), (inner.ControllerId, inner.ActionId));
            return Ok(Serialize(new CheckSupportedResponse { AllowAccess = true }));
        };

        Assert.True((await CallCheckSupported()).AllowAccess);
    }

    [Fact]
    public async Task AnswerUnderAnotherKey_IsRefused()
    {
        var key = NewKey();
        _session.SetEncryptionKey(key);
        _session.SetIncomingEncryptionMode(true);
        // The reply is encrypted under a freshly generated key, so the client cannot decrypt it
        // with the session key.
        _server = _ => Ok(Aes(Serialize(new CheckSupportedResponse { AllowAccess = true }), NewKey(), true));

        var error = await Assert.ThrowsAsync<WebApiClientException>(CallCheckSupported);
        // The decryption failure surfaces as a WebApiClientException of type UnknownError, not as
        // a raw crypto error.
        Assert.Equal(WebExceptionStatus.UnknownError, error.ExceptionType);
    }

    [Fact]
    public async Task FailedAction_ComesBackAsTypedControllerActionException()
    {
        // The enum's assembly-qualified name lets the client rebuild the generic
        // ControllerActionException with the right result code type.
        var wrapper = new ControllerActionExceptionWrapper
        {
            EnumFullName = typeof(GeneralResultCode).AssemblyQualifiedName,
            ErrorCode = (int)GeneralResultCode.Error,
            Message = "refused"
        };
        _server = _ => Ok(Serialize(wrapper));

        var error = await Assert.ThrowsAsync<ControllerActionException<GeneralResultCode>>(CallCheckSupported);
        Assert.Equal((GeneralResultCode.Error, "refused"), (error.ErrorCode, error.Message));
    }

    [Theory]
    [InlineData("status503", 503, WebExceptionStatus.Success, "maintenance")]
    [InlineData("transport", 0, WebExceptionStatus.SendFailure, null)]
    [InlineData("offline", 0, WebExceptionStatus.ConnectFailure, null)]
    [InlineData("plainHttp", 0, WebExceptionStatus.SecureChannelFailure, null)]
    public async Task FailedTransport_MapsToWebApiClientException(string failure, int status, WebExceptionStatus type, string reason)
    {
        // Records whether the request reached the listener at all.
        var sent = false;
        _server = _ =>
        {
            sent = true;
            // The transport case aborts mid-answer, and every other case gets a 503 with a reason
            // header.
            return Task.FromResult(failure == "transport" ? null : new Reply(503, null, "maintenance"));
        };
        MauiDevice.Device.SetOnline(failure != "offline");
        if (failure == "plainHttp")
        {
            // This makes the plain-http Url break the HTTPS requirement, and _config is read when
            // Client builds the client.
            _config.RequireHttps = true;
        }

        var error = await Assert.ThrowsAsync<WebApiClientException>(CallCheckSupported);

        // A 503 keeps its status and reason with type Success, since HTTP itself completed. A
        // broken answer gives SendFailure, offline gives ConnectFailure, and the https rule gives
        // SecureChannelFailure, all three with status 0.
        Assert.Equal((status, type, reason), (error.HttpStatusCode, error.ExceptionType, error.ReasonPhrase));
        // Offline and plainHttp are refused before any request goes out.
        Assert.Equal(failure is "status503" or "transport", sent);
    }

    [Fact]
    public async Task CallCutOffByLosingTheNetwork_GivesAnEmptyAnswer()
    {
        var received = new TaskCompletionSource();
        _server = async _ =>
        {
            // This signals that the request has arrived, so the test switches the network off
            // while the answer is still pending.
            received.SetResult();
            await Task.Delay(1000);
            return null;
        };

        var call = CallCheckSupported();
        await received.Task;
        MauiDevice.Device.SetOnline(false);
        var response = await call;

        // The call does not throw: it returns an empty response, with AllowAccess false and
        // AppStoreUrl null.
        Assert.False(response.AllowAccess);
        Assert.Null(response.AppStoreUrl);
    }

    [Fact]
    public async Task SessionRenewedDuringTheCall_RaisesSessionReset()
    {
        _server = _ =>
        {
            // The session is reset and given a new id while the call is in flight, and then the
            // answer is broken off.
            _session.Reset();
            _session.SetSessionId("s-2");
            return Task.FromResult<Reply>(null);
        };

        // The call throws SessionResetException instead of the transport error that a broken
        // answer gives when the session is unchanged.
        await Assert.ThrowsAsync<SessionResetException>(CallCheckSupported);
    }

    /// <summary>
    /// A minimal client whose PostAsync names the controller and action through the x =&gt;
    /// x.CheckSupported selector.
    /// </summary>
    private class SessionClient(IWebApiClient webApiClient) : ClientControllerBase<ISessionController>(webApiClient)
    {
        public Task<CheckSupportedResponse> CheckSupported(CheckSupportedRequest request) =>
            PostAsync<CheckSupportedRequest, CheckSupportedResponse>(x => x.CheckSupported, request);
    }
}
