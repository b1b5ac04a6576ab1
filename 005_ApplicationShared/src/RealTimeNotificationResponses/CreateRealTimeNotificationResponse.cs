/*
 * Response for a real-time notification that returns its text and type id, but not the key or
 * email from the request.
 */
namespace Application.Shared.RealTimeNotificationResponses
{
    public class CreateRealTimeNotificationResponse
    {
        public string Text { get; set; }
        public string TypeId { get; set; }

        public CreateRealTimeNotificationResponse()
        {
        }

        public CreateRealTimeNotificationResponse(string text, string typeId)
        {
            Text = text;
            TypeId = typeId;
        }
    }
}
