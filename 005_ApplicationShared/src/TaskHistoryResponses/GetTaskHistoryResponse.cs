/*
 * One history entry for a task: its text Content and its Created time. It has no Id because it
 * does not derive from BaseResponse.
 */
namespace Application.Shared.TaskHistoryResponses
{
    public class GetTaskHistoryResponse
    {
        public string Content { get; set; }
        public DateTime Created { get; set; }

        public GetTaskHistoryResponse() { }

        public GetTaskHistoryResponse(
            string content,
            DateTime created
        )
        {
            Content = content;
            Created = created;
        }
    }
}
