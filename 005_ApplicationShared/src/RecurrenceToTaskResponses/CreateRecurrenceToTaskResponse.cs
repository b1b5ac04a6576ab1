/*
 * Response for a created recurrence-to-task link: its id through BaseResponse and a recurrence
 * type id string.
 */
using Application.Shared.BaseResponses;
using Domain.Entities;

namespace Application.Shared.RecurrenceToTaskResponses
{
    public class CreateRecurrenceToTaskResponse : BaseResponse
    {
        public string RecurrenceTypeId { get; set; }

        public CreateRecurrenceToTaskResponse()
        {
        }

        public CreateRecurrenceToTaskResponse(string id, string recurrenceTypeId) : base(id)
        {
            RecurrenceTypeId = recurrenceTypeId;
        }
    }
}
