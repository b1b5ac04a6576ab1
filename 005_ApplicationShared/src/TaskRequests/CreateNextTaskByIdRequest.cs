using Application.Shared.BaseRequests;

namespace Application.Shared.TaskRequests
{
    /// <summary>
    /// Names the task whose next recurrence should be created.
    /// </summary>
    public class CreateNextTaskByIdRequest: BaseByIdRequest
    {
        public CreateNextTaskByIdRequest() : base() { }

        public CreateNextTaskByIdRequest(
            string id
        ): base(id) { }
    }
}
