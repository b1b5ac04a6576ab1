/*
 * Base for responses that echo a record's Id; it is abstract, so its public constructors run only
 * from subclasses.
 */
namespace Application.Shared.BaseResponses
{
    public abstract class BaseResponse
    {
        public string Id { get; set; }

        public BaseResponse() { }

        public BaseResponse(
            string id
        )
        {
            Id = id;
        }
    }
}
