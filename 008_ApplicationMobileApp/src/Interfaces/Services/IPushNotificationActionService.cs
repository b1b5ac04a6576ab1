/*
 * Adds to string-based action triggering an event whose argument is a PushAction value.
 */
using System;

namespace Application.MobileApp.Interfaces.Services
{
    public interface IPushNotificationActionService : INotificationActionService
    {
        event EventHandler<NotificationModels.PushAction> ActionTriggered;
    }
}
