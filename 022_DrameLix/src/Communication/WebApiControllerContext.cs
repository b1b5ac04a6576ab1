/*
 * Builds the requests for one controller type and forwards them to the IWebApiClient. GET calls
 * turn the controller name and the selected method name into a controller/action path, with each
 * part encrypted in endpoint mode and then URL-escaped. POST calls serialize the argument into a
 * ControllerActionRequestWrapper carrying the encrypted ids, then serialize that wrapper. With
 * outgoing encryption on, those bytes are encrypted with the session key. The result is wrapped
 * with the session id in a SessionRequestWrapper and posted to the empty uri.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using QuaroNo;
using QuaroNo.Extensions;
using QuaroNo.Helpers;
using QuaroNo.Request;
using QuaroNo.Serialization;
using DrameLix.Extensions;
using DrameLix.Session;
using NorroTor;
using NorroTor.Extensions;

namespace DrameLix.Communication
{
    public class WebApiControllerContext<T> : IWebApiControllerContext<T> where T : IController
    {
        private readonly IWebApiClient _webApiClient;
        private readonly ISerializationProvider _serializationProvider;
        private readonly ISession _session;
        private readonly ISecurityApi _securityApi;

        public WebApiControllerContext(IWebApiClient webApiClient, ISerializationProvider serializationProvider, ISecurityApi securityApi, ISession session)
        {
            _serializationProvider = serializationProvider;
            _webApiClient = webApiClient;
            _session = session;
            _securityApi = securityApi;
        }

        public Task<TResult> GetAsync<TResult>(Expression<Func<T, Func<Task<TResult>>>> selector) where TResult : class
        {
            // Only the name of the selected method is used; the controller name comes from the
            // type T, not from anything in the expression.
            return _webApiClient.GetAsync<TResult>(Uri.EscapeDataString(ConvertToEncryptedEndpoint(ControllerHelper.GetControllerName(typeof(T)))) + "/" + Uri.EscapeDataString(ConvertToEncryptedEndpoint(selector.GetMethodInfo().Name)));
        }

        public Task<TResult> GetAsync<TQueryString, TResult>(Expression<Func<T, Func<TQueryString, Task<TResult>>>> selector, TQueryString arg1)
            where TQueryString : class where TResult : class
        {
            return _webApiClient.GetAsync<TQueryString, TResult>(Uri.EscapeDataString(ConvertToEncryptedEndpoint(ControllerHelper.GetControllerName(typeof(T)))) + "/" + Uri.EscapeDataString(ConvertToEncryptedEndpoint(selector.GetMethodInfo().Name)),
                arg1);
        }

        public Task<TResult> PostAsync<TBody, TResult>(Expression<Func<T, Func<TBody, Task<TResult>>>> selector, TBody arg1)
            where TBody : class where TResult : class
        {
            // The action name travels only inside the wrapper below, not in the request path.
            string methodName = selector.GetMethodInfo().Name;

            byte[] body;
            using (MemoryStream bodyMemoryStream = new MemoryStream())
            {
                _serializationProvider.Serialize(bodyMemoryStream, arg1);
                body = bodyMemoryStream.ToArray();
            }

            ControllerActionRequestWrapper controllerActionRequestWrapper = new ControllerActionRequestWrapper()
            {
                ActionId = ConvertToEncryptedEndpoint(methodName),
                ControllerId = ConvertToEncryptedEndpoint(ControllerHelper.GetControllerName(typeof(T))),
                Content = body
            };

            byte[] innerContent;
            using (MemoryStream bodyMemoryStream = new MemoryStream())
            {
                _serializationProvider.Serialize(bodyMemoryStream, controllerActionRequestWrapper);
                innerContent = bodyMemoryStream.ToArray();
            }

            // Only the inner wrapper is encrypted; the session id in the outer wrapper stays
            // outside the encrypted bytes.
            if (_session.OutgoingEncryptionMode)
            {
                var res = _securityApi.ImportSymmetricKey(_session.EncryptionKey);
                innerContent = _securityApi.For(innerContent)
                    .EncryptAes(res.Key, res.Iv)
                    .AsByteArray();
            }

            SessionRequestWrapper wrapper = new SessionRequestWrapper
            {
                Content = innerContent,
                SessionId = _session.SessionId
            };

            // With an empty uri the envelope goes to the client's configured address, and the
            // controller and action are carried only inside it.
            return _webApiClient.PostAsync<SessionRequestWrapper, TResult>(string.Empty, wrapper);
        }

        /// <summary>
        /// Encrypts the name with the session's endpoint key and Base64-encodes it. Base64 can
        /// contain "/" and "+", so GET callers escape the result before putting it into paths.
        /// </summary>
        internal string ConvertToEncryptedEndpoint(String name)
        {
            // With endpoint mode off, names are sent as plain text.
            if (!_session.EndpointMode)
            {
                return name;
            }

            var res = _securityApi.ImportSymmetricKey(_session.EndpointKey);
            return _securityApi.For(name)
                .EncryptAes(res.Key, res.Iv)
                .EncodeBase64()
                .AsString();
        }
    }
}
