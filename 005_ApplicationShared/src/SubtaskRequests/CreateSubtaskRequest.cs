/*
 * Subtask creation payload: the shared subtask fields handled by the base, plus an IsFinish flag
 * stored here.
 */
namespace Application.Shared.SubtaskRequests
{
    public class CreateSubtaskRequest: BaseSubtaskRequest
    {
        /// <summary>
        /// False when the parameterless constructor is used and nothing sets it afterwards.
        /// </summary>
        public bool IsFinish { get; set; }

        public CreateSubtaskRequest() : base() { }

        public CreateSubtaskRequest(
            DateTime? deadline,
            string? description,
            bool isFinish,
            DateTime? startDate,
            string taskId,
            string title
        ) : base(deadline, description, startDate, taskId, title)
        {
            IsFinish = isFinish;
        }
    }
}
