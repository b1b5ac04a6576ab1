/*
 * Response for deleting tasks by RecurrenceToTaskId, holding dates, PortfolioId and ProjectId. The
 * base Id receives recurrenceToTaskId rather than a task id, so Id and RecurrenceToTaskId hold the
 * same value after the parameterized constructor.
 */
using Application.Shared.BaseResponses;

namespace Application.Shared.TaskResponses
{
    public class DeleteTasksByRecurrenceToTaskIdResponse: BaseResponse
    {
        public DateTime Created { get; set; }
        public DateTime Deadline { get; set; }
        public DateTime? FinishDate { get; set; }
        public string? PortfolioId { get; set; }
        public string? ProjectId { get; set; }
        public string RecurrenceToTaskId { get; set; }
        public DateTime StartDate { get; set; }

        public DeleteTasksByRecurrenceToTaskIdResponse() : base() { }

        /// <summary>
        /// finishDate is a non-nullable DateTime, so this constructor always sets FinishDate; only
        /// the parameterless constructor leaves it null.
        /// </summary>
        public DeleteTasksByRecurrenceToTaskIdResponse(
            DateTime created,
            DateTime deadline,
            DateTime finishDate,
            string? portfolioId,
            string? projectId,
            string? recurrenceToTaskId,
            DateTime startDate
        ) : base(recurrenceToTaskId)
        {
            Created = created;
            Deadline = deadline;
            FinishDate = finishDate;
            PortfolioId = portfolioId;
            ProjectId = projectId;
            RecurrenceToTaskId = recurrenceToTaskId;
            StartDate = startDate;
        }
    }
}
