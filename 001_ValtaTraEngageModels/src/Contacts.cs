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
}
