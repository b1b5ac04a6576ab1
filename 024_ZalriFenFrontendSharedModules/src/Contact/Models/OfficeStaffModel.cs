/*
 * Holds one staff member's name, first name and picture URL for an office.
 */
namespace ZalriFen.Frontend.Shared.Modules.Contact.Models
{
    public class OfficeStaffModel
    {
        public string Name { get; set; }

        public string FirstName { get; set; }

        public string ImageUrl { get; set; }
    }
}
