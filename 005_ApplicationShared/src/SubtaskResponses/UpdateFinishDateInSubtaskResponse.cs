/*
 * Returns a subtask's finish date, which may be null. It has no Id because it does not derive from
 * BaseResponse.
 */
namespace Application.Shared.SubtaskResponses
{
    public class UpdateFinishDateInSubtaskResponse
    {
        public DateTime? FinishDate { get; set; }

        public UpdateFinishDateInSubtaskResponse() : base() { }

        public UpdateFinishDateInSubtaskResponse(
            DateTime? finishDate
        )
        {
            FinishDate = finishDate;
        }
    }
}
