// Stands in for the missing QuaroNo core library: bases of every controller action response.
namespace QuaroNo.Response
{
    /// <summary>
    /// Contract the JSON type binders accept as a response type.
    /// </summary>
    public interface IResponseBase
    {
    }

    public abstract class ResponseBase : IResponseBase
    {
    }

    /// <summary>
    /// Response carrying the outcome of the action as a value of TResultCode.
    /// </summary>
    public abstract class ResponseBase<TResultCode> : ResponseBase
    {
        public TResultCode ResultCode { get; set; }
    }

    /// <summary>
    /// Response with a result code and a message to show the user.
    /// </summary>
    public abstract class ResponseWithMessageBase<TResultCode> : ResponseBase<TResultCode>
    {
        public MessageModel Message { get; set; }
    }

    public enum GeneralResultCode
    {
        Success,
        Error
    }
}
