// Stands in for the missing QuaroNo core library: errors a controller action reports instead of a response.
using System;
using QuaroNo.Response;

namespace QuaroNo.Exceptions
{
    /// <summary>
    /// What the server sends when an action fails: the error enum's type name (loadable by
    /// Type.GetType), its code and a message.
    /// </summary>
    public class ControllerActionExceptionWrapper : ResponseBase
    {
        public string EnumFullName { get; set; }
        public int ErrorCode { get; set; }
        public string Message { get; set; }
    }

    public abstract class ControllerActionExceptionBase : Exception
    {
        protected ControllerActionExceptionBase(string message) : base(message)
        {
        }
    }

    public class ControllerActionException<TEnum> : ControllerActionExceptionBase where TEnum : struct, Enum
    {
        public TEnum ErrorCode { get; }

        public ControllerActionException(TEnum errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }
}
