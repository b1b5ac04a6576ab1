/*
 * Asks for the tasks of one project, identified by ProjectId; it derives from no base class.
 */
namespace Application.Shared.TaskRequests
{
    public class GetTasksByProjectIdRequest
    {
        public string ProjectId { get; set; }

        public GetTasksByProjectIdRequest() { }

        public GetTasksByProjectIdRequest(
            string projectId
        )
        {
            ProjectId = projectId;
        }
    }
}
