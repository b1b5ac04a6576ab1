namespace Application.MobileApp.NotificationModels
{
    /// <summary>
    /// Kinds of action a push notification can trigger.
    /// </summary>
    public enum PushAction
    {
        Basic,
        FriendRequest,
    }
}
