/*
 * Abstraction that returns the device's model and an identifier as strings.
 */
namespace MobileApp.Services
{
    public interface IDeviceService
    {
        string GetModel();
        string GetId();
    }
}
