/*
 * Declares the web API client. A non-generic base serves calls whose response type is known only
 * at run time. The generic interface adds typed calls, controller contexts, configuration,
 * language and cancellation of pending requests.
 */
using System.Globalization;
using System.Linq.Expressions;
using QuaroNo;
using DrameLix.Communication.Http;

namespace DrameLix.Communication;

public interface INonGenericWebApiClient
{
    IWebApiControllerContext Use(Type controllerType);
    Task<object> GetAsync(Type responseType, string uri);
    Task<object> GetAsync(Type responseType, string uri, object queryString);
    Task<object> PostAsync(Type responseType, string uri, object body);
}

public interface IWebApiClient : INonGenericWebApiClient
{
    /// <summary>
    /// Returns a typed context whose selector expressions pick the controller action to call.
    /// </summary>
    IWebApiControllerContext<T> Use<T>() where T : IController;
    Task<TResult> GetAsync<TResult>(string uri) where TResult : class;
    Task<TResult> GetAsync<TQueryString, TResult>(string uri, TQueryString queryString) where TQueryString : class where TResult : class;
    Task<TResult> PostAsync<TBody, TResult>(string uri, TBody body) where TBody : class where TResult : class;
    /// <summary>
    /// The configuration set here can be read back through GetConfig.
    /// </summary>
    void SetConfig(MobileHttpConfig httpConfig);
    MobileHttpConfig GetConfig();
    void SetLanguage(CultureInfo cultureInfo);
    CultureInfo GetLanguage();
    void CancelAllCurrentRequests();
}
