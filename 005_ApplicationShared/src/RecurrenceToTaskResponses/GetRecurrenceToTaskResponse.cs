/*
 * Response that reduces a RecurrenceToTask entity to its id and recurrence id. A null entity
 * throws when its Id is read.
 */
using Application.Shared.BaseResponses;
using Domain.Entities;

namespace Application.Shared.RecurrenceToTaskResponses
{
    public class GetRecurrenceToTaskResponse : BaseResponse
    {
        public string RecurrenceId { get; set; }

        public GetRecurrenceToTaskResponse()
        {
        }

        public GetRecurrenceToTaskResponse(RecurrenceToTask recurrenceToTask) : base(recurrenceToTask.Id)
        {
            RecurrenceId = recurrenceToTask.RecurrenceId;
        }
    }
}
