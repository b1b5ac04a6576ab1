/*
 * User search result: the base user fields, plus a Created time, ContactId, IsAcepted and
 * IsSentInvitation, all nullable.
 */
namespace Application.Shared.UserResponses
{
    public class GetSearchUserResponse : GetUserResponse
    {
        public DateTime? Created { get; set; }
        public string? ContactId { get; set; }
        public string Email { get; set; }
        public bool? IsAcepted { get; set; }
        public bool? IsSentInvitation { get; set; }
        public string UserId { get; set; }

        public GetSearchUserResponse() : base() { }

        /// <summary>
        /// id fills both the base Id and UserId, so the two match. Email is declared again here and
        /// hides the base Email; this constructor sets the base one through base() and this one
        /// below.
        /// </summary>
        public GetSearchUserResponse(
            DateTime? created,
            string? contactId,
            string email,
            string firstName,
            string id,
            bool? isAcepted,
            bool? isSentInvitation,
            string lastName
        ) : base(email, firstName, id, lastName)
        {
            Created = created;
            UserId = id;
            ContactId = contactId;
            Email = email;
            IsAcepted = isAcepted;
            IsSentInvitation = isSentInvitation;
        }
    }
}
