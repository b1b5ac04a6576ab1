/*
 * Subtask route names equal to their identifiers; the same strings appear in other route classes.
 */
namespace Application.Shared.Routes
{
    public static class SubtaskRoutes
    {
        public const string GetByTaskId = nameof(GetByTaskId);
        public const string UpdateFinishDate = nameof(UpdateFinishDate);
    }
}
