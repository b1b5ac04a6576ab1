/*
 * Notification kinds numbered explicitly from 0 to 8; the declaration order is not the numeric
 * order, so only the numbers fix each value.
 */
namespace Domain.Enums
{
    public enum NotificationType
    {
        AcceptedTasks = 1,
        OverdueTasks = 2,
        ProjectInvitationAccepted = 8,
        ProjectInvitationReceived = 7,
        ReceivedTasks = 0,
        StartedTasks = 5,
        TasksOnTheLimit = 3,
        TasksOnTime = 4,
        TasksToStart = 6,
    }
}
