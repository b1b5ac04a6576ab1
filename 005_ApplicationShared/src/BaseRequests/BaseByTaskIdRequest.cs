/*
 * Base for requests scoped to one task by TaskId; subclasses forward the task id to the protected
 * constructor.
 */
namespace Application.Shared.BaseRequests
{
    public abstract class BaseByTaskIdRequest
    {
        public string TaskId { get; set; }

        protected BaseByTaskIdRequest() : base() { }

        protected BaseByTaskIdRequest(
            string taskId
        ) {
            TaskId = taskId;
        }
    }
}
