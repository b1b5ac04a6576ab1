/*
 * User model with login credentials, name and email, party and account identifiers, a
 * password-change flag and a nullable first-mobile-login flag.
 */
namespace ValtaTra.Engage.Models
{
    public class User : BaseModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public int PartyId { get; set; }
        public string PartyCode { get; set; }
        public string AccountName { get; set; }
        public string AccountNumber { get; set; }
        public bool isPassChange { get; set; }
        /// <summary>
        /// Nullable, so an unknown state differs from false.
        /// </summary>
        public bool? IsFirstMobileLogin { get; set; }
    }
}
