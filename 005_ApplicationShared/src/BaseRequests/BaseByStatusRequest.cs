/*
 * Base for requests filtered by a pending flag; the parameterless constructor leaves IsPending
 * false, the bool default.
 */
namespace Application.Shared.BaseRequests
{
    public abstract class BaseByStatusRequest
    {
        public bool IsPending { get; set; }

        protected BaseByStatusRequest() : base() { }

        protected BaseByStatusRequest(
            bool isPending
        )
        {
            IsPending = isPending;
        }
    }
}
