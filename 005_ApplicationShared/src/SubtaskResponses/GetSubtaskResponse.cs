/*
 * Read model for one subtask, filled by copying fields from the Subtask entity.
 */
using Application.Shared.BaseResponses;
using Domain.Entities;

namespace Application.Shared.SubtaskResponses
{
    public class GetSubtaskResponse: BaseResponse
    {
        public DateTime Created { get; set; }
        public DateTime? Deadline { get; set; }
        public string? Description { get; set; }
        public DateTime? FinishDate { get; set; }
        public DateTime? StartDate { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Used by deserializers and object initializers; every field stays null or default.
        /// </summary>
        public GetSubtaskResponse() : base() { }

        /// <summary>
        /// The Id reaches the base from subtask.Id, so a null subtask throws NullReferenceException
        /// before any field is set.
        /// </summary>
        public GetSubtaskResponse(Subtask subtask) : base(subtask.Id)
        {
            Created = subtask.Created;
            Deadline = subtask.Deadline;
            Description = subtask.Description;
            FinishDate = subtask.FinishDate;
            StartDate = subtask.StartDate;
            Title = subtask.Title;
        }
    }
}
