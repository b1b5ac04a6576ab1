// Stands in for the missing QuaroNo core library: an object that talks to the server and tells when it does.
namespace QuaroNo.Interfaces
{
    public interface ICommunicationWrapper
    {
        /// <summary>
        /// True while a call made through the wrapper is running.
        /// </summary>
        bool IsCommunicating { get; }
    }
}
