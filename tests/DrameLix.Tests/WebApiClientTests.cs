using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DrameLix.Communication;
using DrameLix.Communication.Http;
using DrameLix.Controller;
using DrameLix.Logging;
using DrameLix.Session;
using Microsoft.Maui.Networking;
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
public class WebApiClientTests
{
    private readonly ISecurityApi _securityApi = new SecurityApi(new SecurityApiConfig(true));
    private readonly JsonSerializationProvider _serializer = new JsonSerializationProvider(true, new KnowTypesBinder());
    private readonly Session _session = new Session();
    private readonly MobileHttpConfig _config;
    private Func<byte[], CancellationToken, Task<MobileHttpClientResponse>> _server;

    public WebApiClientTests()
    {
        Network.Access = NetworkAccess.Internet;
        _config = new MobileHttpConfig { Url = new Uri("https://bank.test/"), Timeout = 5000, RequireHttps = true, SerializationProvider = _serializer };
        _session.SetSessionId("s-1");
    }

    private SessionClient Client() => new SessionClient(new WebApiClient(new ServerStub(this), _config, _securityApi, _session, new LogHandler()));

    private byte[] NewKey() => _securityApi.ExportSymmetricKey(new SymmetricKeyWithIv(_securityApi.GenerateRandomBytes(32), _securityApi.GenerateRandomBytes(16)));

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

    private static MobileHttpClientResponse Ok(byte[] body) => new MobileHttpClientResponse { IsSuccessStatusCode = true, StatusCode = 200, ContentStream = new MemoryStream(body) };

    private Task<CheckSupportedResponse> CallCheckSupported() =>
        Client().CheckSupported(new CheckSupportedRequest { DeviceInfo = new DeviceInfo { DeviceName = "phone" }, AppInfo = new AppInfo { AppName = "bank" } });

    [Fact]
    public async Task BANK_1_CallTravelsEncryptedInItsEnvelopeAndTheAnswerComesBack()
    {
        var key = NewKey();
        var endpointKey = NewKey();
        _session.SetEncryptionKey(key);
        _session.SetEndpointKey(endpointKey);
        _session.SetOutgoingEncryptionMode(true);
        _session.SetIncomingEncryptionMode(true);
        _session.SetEndpointMode(true);
        string controller = null, action = null, deviceName = null;

        _server = (body, _) =>
        {
            var outer = Deserialize<SessionRequestWrapper>(body);
            Assert.Equal("s-1", outer.SessionId);
            Assert.DoesNotContain("CheckSupported", Encoding.UTF8.GetString(outer.Content));
            var inner = Deserialize<ControllerActionRequestWrapper>(Aes(outer.Content, key, false));
            controller = Encoding.UTF8.GetString(Aes(Convert.FromBase64String(inner.ControllerId), endpointKey, false));
            action = Encoding.UTF8.GetString(Aes(Convert.FromBase64String(inner.ActionId), endpointKey, false));
            deviceName = Deserialize<CheckSupportedRequest>(inner.Content).DeviceInfo.DeviceName;
            return Task.FromResult(Ok(Aes(Serialize(new CheckSupportedResponse { AllowAccess = true, AppStoreUrl = "store" }), key, true)));
        };

        var response = await CallCheckSupported();

        Assert.Equal(("Session", "CheckSupported", "phone"), (controller, action, deviceName));
        Assert.True(response.AllowAccess);
        Assert.Equal("store", response.AppStoreUrl);
    }

    // Encryption off: names and bodies travel readable.
    [Fact]
    public async Task PlainSession_SendsReadableNames()
    {
        _server = (body, _) =>
        {
            var inner = Deserialize<ControllerActionRequestWrapper>(Deserialize<SessionRequestWrapper>(body).Content);
            Assert.Equal(("Session", "CheckSupported"), (inner.ControllerId, inner.ActionId));
            return Task.FromResult(Ok(Serialize(new CheckSupportedResponse { AllowAccess = true })));
        };

        Assert.True((await CallCheckSupported()).AllowAccess);
    }

    [Fact]
    public async Task AnswerUnderAnotherKey_IsRefused()
    {
        var key = NewKey();
        _session.SetEncryptionKey(key);
        _session.SetIncomingEncryptionMode(true);
        _server = (_, _) => Task.FromResult(Ok(Aes(Serialize(new CheckSupportedResponse { AllowAccess = true }), NewKey(), true)));

        var error = await Assert.ThrowsAsync<WebApiClientException>(CallCheckSupported);
        Assert.Equal(WebExceptionStatus.UnknownError, error.ExceptionType);
    }

    [Fact]
    public async Task FailedAction_ComesBackAsTypedControllerActionException()
    {
        var wrapper = new ControllerActionExceptionWrapper
        {
            EnumFullName = typeof(GeneralResultCode).AssemblyQualifiedName,
            ErrorCode = (int)GeneralResultCode.Error,
            Message = "refused"
        };
        _server = (_, _) => Task.FromResult(Ok(Serialize(wrapper)));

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
        var sent = false;
        _server = (_, _) =>
        {
            sent = true;
            if (failure == "transport")
            {
                return Task.FromException<MobileHttpClientResponse>(new HttpRequestException("reset"));
            }

            var http = new HttpResponseMessage(HttpStatusCode.ServiceUnavailable);
            http.Headers.Add("mobile-reason-phrase", "maintenance");
            return Task.FromResult(new MobileHttpClientResponse { StatusCode = 503, Content = http });
        };
        Network.Access = failure == "offline" ? NetworkAccess.None : NetworkAccess.Internet;
        if (failure == "plainHttp")
        {
            _config.Url = new Uri("http://bank.test/");
        }

        var error = await Assert.ThrowsAsync<WebApiClientException>(CallCheckSupported);

        Assert.Equal((status, type, reason), (error.HttpStatusCode, error.ExceptionType, error.ReasonPhrase));
        Assert.Equal(failure is "status503" or "transport", sent);
    }

    [Fact]
    public async Task TimedOutCall_GivesAnEmptyAnswer()
    {
        _config.Timeout = 100;
        _server = async (_, token) =>
        {
            await Task.Delay(Timeout.Infinite, token);
            return null;
        };

        var response = await CallCheckSupported();

        Assert.False(response.AllowAccess);
        Assert.Null(response.AppStoreUrl);
    }

    [Fact]
    public async Task SessionRenewedDuringTheCall_RaisesSessionReset()
    {
        _server = (_, _) =>
        {
            _session.Reset();
            _session.SetSessionId("s-2");
            return Task.FromException<MobileHttpClientResponse>(new HttpRequestException("reset"));
        };

        await Assert.ThrowsAsync<SessionResetException>(CallCheckSupported);
    }

    private class SessionClient(IWebApiClient webApiClient) : ClientControllerBase<ISessionController>(webApiClient)
    {
        public Task<CheckSupportedResponse> CheckSupported(CheckSupportedRequest request) =>
            PostAsync<CheckSupportedRequest, CheckSupportedResponse>(x => x.CheckSupported, request);
    }

    private class ServerStub(WebApiClientTests test) : IMobileHttpClient
    {
        public void SetConfig(MobileHttpConfig httpConfig, bool resetHttpClientHandler = false)
        {
        }

        public Task<MobileHttpClientResponse> GetAsync(string requestUri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public Task<MobileHttpClientResponse> PostAsync(string requestUri, Stream contentStream, CancellationToken cancellationToken)
        {
            using var body = new MemoryStream();
            contentStream.CopyTo(body);
            return test._server(body.ToArray(), cancellationToken);
        }
    }

    /// <summary>
    /// MAUI's Connectivity throws without a platform; the platform sets its implementation through
    /// the internal Connectivity.SetCurrent, and so does this test.
    /// </summary>
    private class Network : IConnectivity
    {
        private static readonly Network Instance = new Network();

        static Network()
        {
            typeof(Connectivity).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, new object[] { Instance });
        }

        public static NetworkAccess Access { get; set; }

        NetworkAccess IConnectivity.NetworkAccess => Access;

        public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }
}
