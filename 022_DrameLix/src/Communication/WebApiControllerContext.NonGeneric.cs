/*
 * Builds requests for one controller type and sends them through the shared web API client. When
 * the session's endpoint mode is on, controller and action names are encrypted with the endpoint
 * key. GET calls put both names into the path. POST calls serialize the body, wrap it with the
 * names, optionally encrypt that wrapper with the session key, and post it inside a session
 * wrapper to an empty relative URI.
 */
using QuaroNo;
using QuaroNo.Helpers;
using QuaroNo.Request;
using QuaroNo.Serialization;
using DrameLix.Session;
using NorroTor;
using NorroTor.Extensions;

namespace DrameLix.Communication;

public class WebApiControllerContext : IWebApiControllerContext
{
    private readonly Type _controllerType;
    private readonly IWebApiClient _webApiClient;
    private readonly ISerializationProvider _serializationProvider;
    private readonly ISession _session;
    private readonly ISecurityApi _securityApi;

    public WebApiControllerContext(Type controllerType, IWebApiClient webApiClient, ISerializationProvider serializationProvider, ISecurityApi securityApi, ISession session)
    {
        _controllerType = controllerType;
        _serializationProvider = serializationProvider;
        _webApiClient = webApiClient;
        _session = session;
        _securityApi = securityApi;
    }

    public Task<object> GetAsync(Type responseType, string actionName)
    {
        // Names are escaped after conversion because encrypted names are Base64 and can contain
        // '/', '+' and '=', which would otherwise break the path.
        return _webApiClient.GetAsync(responseType, $"{Uri.EscapeDataString(ConvertToEncryptedEndpoint(ControllerHelper.GetControllerName(_controllerType)))}/{Uri.EscapeDataString(ConvertToEncryptedEndpoint(actionName))}");
    }

    public Task<object> GetAsync(Type responseType, string actionName, object queryString)
    {
        return _webApiClient.GetAsync(responseType, $"{Uri.EscapeDataString(ConvertToEncryptedEndpoint(ControllerHelper.GetControllerName(_controllerType)))}/{Uri.EscapeDataString(ConvertToEncryptedEndpoint(actionName))}", queryString);
    }

    public Task<object> PostAsync(Type responseType, string actionName, object body)
    {
        byte[] bodyBytes;

        using (var stream = new MemoryStream())
        {
            _serializationProvider.Serialize(stream, body);
            bodyBytes = stream.ToArray();
        }

        // The body is serialized on its own first, so the wrapper carries it as opaque bytes next
        // to the converted names.
        var request = new ControllerActionRequestWrapper()
        {
            ActionId = ConvertToEncryptedEndpoint(actionName),
            ControllerId = ConvertToEncryptedEndpoint(ControllerHelper.GetControllerName(_controllerType)),
            Content = bodyBytes
        };

        byte[] requestToSendBytes;

        using (var stream = new MemoryStream())
        {
            _serializationProvider.Serialize(stream, request);
            requestToSendBytes = stream.ToArray();
        }

        // Only the serialized controller wrapper is encrypted. The session ID is added afterwards,
        // in the outer wrapper.
        if (_session.OutgoingEncryptionMode)
        {
            var key = _securityApi.ImportSymmetricKey(_session.EncryptionKey);
            requestToSendBytes = _securityApi.For(requestToSendBytes).EncryptAes(key.Key, key.Iv).AsByteArray();
        }

        var sessionRequest = new SessionRequestWrapper()
        {
            Content = requestToSendBytes,
            SessionId = _session.SessionId
        };

        // The empty URI sends every POST to the client's configured address. Controller and action
        // travel inside the body instead.
        return _webApiClient.PostAsync(responseType, string.Empty, sessionRequest);
    }

    /// <summary>
    /// Returns the name unchanged when EndpointMode is off. Otherwise the name is AES-encrypted
    /// with the imported endpoint key and returned as Base64 text.
    /// </summary>
    internal string ConvertToEncryptedEndpoint(string name)
    {
        if (!_session.EndpointMode)
            return name;

        var key = _securityApi.ImportSymmetricKey(_session.EndpointKey);
        return _securityApi.For(name).EncryptAes(key.Key, key.Iv).EncodeBase64().AsString();
    }
}
