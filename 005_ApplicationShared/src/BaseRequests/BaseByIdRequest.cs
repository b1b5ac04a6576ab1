/*
 * Base for requests naming one record by Id; subclasses pass the id through the protected
 * constructor.
 */
namespace Application.Shared.BaseRequests
{
    public abstract class BaseByIdRequest
    {
        public string Id { get; set; }

        protected BaseByIdRequest() : base() { }

        protected BaseByIdRequest(
            string id
        ) {
            Id = id;
        }
    }
}
