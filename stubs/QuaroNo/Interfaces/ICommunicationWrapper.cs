// Stands in for the missing QuaroNo core library: an object that talks to the server.
namespace QuaroNo.Interfaces
{
    public interface ICommunicationWrapper
    {
    }
}
