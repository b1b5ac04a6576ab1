/*
 * Platform notification hook: initialized with a code, it raises MessageReceived for incoming
 * messages, sends toasts, clears pending notifications, and checks or requests permission.
 */
using System;
using System.Data.Common;
using System.Reflection.Metadata;
using MobileApp.Logic;
using MobileApp.PlatformsHooks.Events;

namespace MobileApp.PlatformsHooks;
public interface INotificationHook
{
    event EventHandler<MessageEventArgs>? MessageReceived;

    void InitializeNotifications(string code);

    /// <summary>
    /// Return true if Messaging.Default initialized
    /// </summary>
    bool AreEventsSet { get; set; }

    void SendToast(string message);

    void RemovePendingNotifications();

    bool IsPermissionGranted();

    void AskPermission();
}
