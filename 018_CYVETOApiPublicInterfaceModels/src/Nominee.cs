/*
 * Names a nominee with title, first name, surname, phone number and relationship, all as plain
 * strings.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    public class Nominee {
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string Surname { get; set; }
        public string TelephoneNumber { get; set; }
        public string Relationship { get; set; }   
    }
}
