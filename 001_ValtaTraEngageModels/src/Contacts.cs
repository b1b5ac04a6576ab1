using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    /// <summary>
    /// Wraps a list of contacts with the standard result fields.
    /// </summary>
    public class Contacts : BaseModel
    {
        /// <summary>
        /// Starts empty, so a new instance never hands back a null list until the setter assigns
        /// one.
        /// </summary>
        private List<Contact> _contacts = new List<Contact>();
        public List<Contact> ContactsList
        {
            get
            {
                return _contacts;
            }
            set
            {
                _contacts = value;
            }
        }

    }

    /// <summary>
    /// One account contact as the account page lists it: name and contact type.
    /// </summary>
    public class Contact
    {
        public string Name { get; set; }
        public string ContactType { get; set; }
    }
}
