/*
 * Describes an access level by ID, name, numeric value and a selectable flag, with the users that
 * hold it.
 */
using System.Collections.Generic;

namespace MobileApp.BLL
{
    public class AccessLevel
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public long Value { get; set; }
        public bool IsSelectable { get; set; }
        public List<User> Users { get; set; }
        public AccessLevel()
        {
        }

        /// <summary>
        /// Copies the four scalar fields only; Users stays null on the copy.
        /// </summary>
        public AccessLevel(AccessLevel other)
        {
            this.ID = other.ID;
            this.Name = other.Name;
            this.Value = other.Value;
            this.IsSelectable = other.IsSelectable;
        }
    }
}
