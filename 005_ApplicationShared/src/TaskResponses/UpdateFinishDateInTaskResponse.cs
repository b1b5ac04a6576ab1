/*
 * Returns a task's finish date, which may be null. It has no Id because it does not derive from
 * BaseResponse.
 */
namespace Application.Shared.TaskResponses
{
    public class UpdateFinishDateInTaskResponse
    {
        public DateTime? FinishDate { get; set; }

        public UpdateFinishDateInTaskResponse() : base() { }

        public UpdateFinishDateInTaskResponse(
            DateTime? finishDate
        )
        {
            FinishDate = finishDate;
        }
    }
}
