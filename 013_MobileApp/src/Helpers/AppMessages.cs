/*
 * Wraps the MVVM Light default messenger for a single message type that signals an unauthorized
 * user. Because the constructor is private, instances come only from Send; recipients subscribe
 * with Register and stop with Unregister.
 */
using System;
using GalaSoft.MvvmLight.Messaging;

namespace MobileApp.Helpers
{
    public static class AppMessages
    {
        public class UserUnauthorizedMessage
        {
            UserUnauthorizedMessage()
            {
            }

            public static void Send()
            {
                Messenger.Default.Send(
                    new UserUnauthorizedMessage());
            }

            public static void Register(object recipient, Action<UserUnauthorizedMessage> action)
            {
                Messenger.Default.Register(recipient, action);
            }

            public static void Unregister(object recipient)
            {
                Messenger.Default.Unregister<UserUnauthorizedMessage>(recipient);
            }
        }
    }
}
