/*
 * Task comment route name, equal to its identifier through nameof.
 */
namespace Application.Shared.Routes
{
    public static class TaskCommentRoutes
    {
        public const string GetByTaskId = nameof(GetByTaskId);
    }
}
