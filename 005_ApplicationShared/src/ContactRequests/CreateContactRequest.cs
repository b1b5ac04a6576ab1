/*
 * Request that carries the user contact id needed to create a contact. The parameterless
 * constructor leaves the id null.
 */
namespace Application.Shared.ContactRequests
{
    public class CreateContactRequest
    {
        public string UserContactId { get; set; }

        public CreateContactRequest()
        {
        }

        public CreateContactRequest(string userContactId)
        {
            UserContactId = userContactId;
        }
    }
}
