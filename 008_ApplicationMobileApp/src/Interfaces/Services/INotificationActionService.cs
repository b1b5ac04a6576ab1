/*
 * Declares one method that handles an action named by a string.
 */
namespace Application.MobileApp.Interfaces.Services
{
    public interface INotificationActionService
    {
        void TriggerAction(string action);
    }
}
