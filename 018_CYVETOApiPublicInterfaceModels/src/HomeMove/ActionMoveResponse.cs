/*
 * Outcome of a home-move action. It holds a success flag, a response code and reason, a customer
 * reference, a schedule id and whether a schedule was created.
 */
namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    public class ActionMoveResponse
    {
        public bool IsSuccess { get; set; }

        public ActionMoveResponseCode ResponseCode { get; set; }

        public string ResponseCodeReason { get; set; }

        public string CustomerReference { get; set; }

        public long ScheduleId { get; set; }

        public bool ScheduleCreated { get; set; }
    }
}
