/*
 * Registers the device for notifications with optional tags, or removes that registration,
 * asynchronously.
 */
using System.Threading.Tasks;

namespace Application.MobileApp.Interfaces.Services
{
    public interface INotificationRegistrationService
    {
        Task DeregisterDeviceAsync();

        Task RegisterDeviceAsync(params string[] tags);
    }
}
