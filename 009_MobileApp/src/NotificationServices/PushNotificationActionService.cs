using Application.MobileApp.Interfaces.Services;
using Application.MobileApp.NotificationModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileApp.NotificationServices
{
    /// <summary>
    /// An action service that maps actions recieved in notifications with an enum 
    /// </summary>
    public class PushNotificationActionService : IPushNotificationActionService, INotificationActionService
    {
        private readonly Dictionary<string, PushAction> _actionMappings = new Dictionary<string, PushAction>
        {
            {"Basic", PushAction.BasicAction }
        };

        public event EventHandler<PushAction> ActionTriggered = delegate { };

        /// <summary>
        /// Triggers an action based on the action passed in as a param
        /// </summary>
        /// <param name="action">The name of the action triggered</param>
        public void TriggerAction(string action)
        {
            // Only the exact, case-sensitive string "Basic" maps to BasicAction; anything else,
            // null included, becomes UnknownAction. This check does not use _actionMappings.
            PushAction pushAction = PushAction.BasicAction;

            if (action is "Basic")
            {
                pushAction = PushAction.BasicAction;
            }
            else
            {
                pushAction = PushAction.UnknownAction;
            }

            // Make sure to invoke all subscribers even if one ore more fail by using GetInvocationList() and invoking manually.
            List<Exception> exceptions = new List<Exception>();

            // Each subscriber is called separately so that an exception in one does not stop the
            // rest; all failures are then rethrown together as a single AggregateException.
            foreach (var action1 in ActionTriggered?.GetInvocationList())
            {
                try
                {
                    action1.DynamicInvoke(this, pushAction);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }

            if (exceptions.Any())
                throw new AggregateException(exceptions);
        }
    }
}
