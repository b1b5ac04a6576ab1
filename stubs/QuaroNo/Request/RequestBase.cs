// Stands in for the missing QuaroNo core library: base of every request sent to a controller action.
namespace QuaroNo.Request
{
    /// <summary>
    /// Contract the JSON type binders accept as a request type.
    /// </summary>
    public interface IRequestBase
    {
    }

    public abstract class RequestBase : IRequestBase
    {
    }
}
