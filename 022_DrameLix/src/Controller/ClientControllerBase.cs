/*
 * Base class for client-side controllers. Subclasses call these helpers with an expression that
 * selects one of their own methods. Each call creates a new controller context for T from the
 * IWebApiClient and forwards the selector and argument, so the method name becomes the remote
 * action.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using QuaroNo;
using DrameLix.Communication;

namespace DrameLix.Controller
{
    public abstract class ClientControllerBase<T> : IController where T : IController
    {
        private readonly IWebApiClient _webApiClient;

        protected ClientControllerBase(IWebApiClient webApiClient)
        {
            _webApiClient = webApiClient;
        }

        protected Task<TResult> GetAsync<TResult>(Expression<Func<T, Func<Task<TResult>>>> selector) where TResult : class
        {
            return _webApiClient.Use<T>()
                .GetAsync(selector);
        }

        protected Task<TResult> GetAsync<TQueryString, TResult>(Expression<Func<T, Func<TQueryString, Task<TResult>>>> selector, TQueryString arg1)
            where TQueryString : class where TResult : class
        {
            return _webApiClient.Use<T>()
                .GetAsync(selector, arg1);
        }

        protected Task<TResult> PostAsync<TBody, TResult>(Expression<Func<T, Func<TBody, Task<TResult>>>> selector, TBody arg1)
            where TBody : class where TResult : class
        {
            return _webApiClient.Use<T>()
                .PostAsync(selector, arg1);
        }
    }
}
