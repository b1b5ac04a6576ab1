/*
 * Declares per-controller request contexts. The non-generic one addresses actions by name, and the
 * generic one takes an expression that picks the action from controller T.
 */
using System.Linq.Expressions;
using QuaroNo;

namespace DrameLix.Communication;

public interface IWebApiControllerContext
{
    Task<object> GetAsync(Type responseType, string actionName);
    Task<object> GetAsync(Type responseType, string actionName, object queryString);
    Task<object> PostAsync(Type responseType, string actionName, object body);
}

public interface IWebApiControllerContext<T> where T : IController
{
    /// <summary>
    /// The selector only identifies the action. Any query string or body travels as arg1 in the
    /// overloads below.
    /// </summary>
    Task<TResult> GetAsync<TResult>(Expression<Func<T, Func<Task<TResult>>>> selector) where TResult : class;
    Task<TResult> GetAsync<TQueryString, TResult>(Expression<Func<T, Func<TQueryString, Task<TResult>>>> selector, TQueryString arg1) where TQueryString : class where TResult : class;
    Task<TResult> PostAsync<TBody, TResult>(Expression<Func<T, Func<TBody, Task<TResult>>>> selector, TBody arg1) where TBody : class where TResult : class;
}
