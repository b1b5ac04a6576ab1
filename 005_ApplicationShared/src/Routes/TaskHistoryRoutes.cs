/*
 * Task history route name, equal to its identifier through nameof.
 */
namespace Application.Shared.Routes
{
    public static class TaskHistoryRoutes
    {
        public const string GetByTaskId = nameof(GetByTaskId);
    }
}
