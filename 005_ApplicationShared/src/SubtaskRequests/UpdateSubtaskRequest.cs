/*
 * Subtask update payload: the shared subtask fields plus the Id of the subtask to change. Id is
 * declared here because the subtask base has none.
 */
namespace Application.Shared.SubtaskRequests
{
    public class UpdateSubtaskRequest: BaseSubtaskRequest
    {
        public string Id { get; set; }

        public UpdateSubtaskRequest() : base() { }

        public UpdateSubtaskRequest(
            DateTime? deadline,
            string? description,
            string id,
            DateTime? startDate,
            string taskId,
            string title
        ): base(deadline, description, startDate, taskId, title)
        {
            Id = id;
        }
    }
}
