namespace Application.MobileApp.NotificationModels
{
    /// <summary>
    /// Kinds of action a push notification can trigger.
    /// </summary>
    public enum PushAction
    {
        Basic,
        FriendRequest,
        // A push action the app does not know.
        UnknownAction,
        // Names the UI uses for the same actions.
        BasicAction = Basic,
        NewContact = FriendRequest
    }
}
