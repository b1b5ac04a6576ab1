/*
 * Asks for a pending task count for the user given by UserId and Email, together with a Key. The
 * constructor order is userId, email, key.
 */
namespace Application.Shared.TaskRequests
{
    public class GetPendingTasksCountRequest
    {
        public string Email { get; set; }
        public string Key { get; set; }
        public string UserId { get; set; }

        public GetPendingTasksCountRequest() { }

        public GetPendingTasksCountRequest(
            string userId,
            string email,
            string key
        )
        {
            UserId = userId;
            Email = email;
            Key = key;
        }
    }
}
