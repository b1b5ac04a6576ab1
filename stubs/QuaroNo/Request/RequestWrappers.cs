// Stands in for the missing QuaroNo core library: the envelopes that carry one serialized request.
namespace QuaroNo.Request
{
    /// <summary>
    /// Outer envelope: the session id stays readable, Content may be encrypted with the session key.
    /// </summary>
    public class SessionRequestWrapper : RequestBase
    {
        public string SessionId { get; set; }
        public byte[] Content { get; set; }
    }

    /// <summary>
    /// Inner envelope: names the controller and action and holds the serialized request.
    /// </summary>
    public class ControllerActionRequestWrapper : RequestBase
    {
        public string ControllerId { get; set; }
        public string ActionId { get; set; }
        public byte[] Content { get; set; }
    }
}
