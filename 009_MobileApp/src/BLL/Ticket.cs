/*
 * Holds a ticket with its type and text, contact email and NameSurname, an optional user ID, and
 * creation and resolution dates.
 */
using System;

namespace MobileApp.BLL
{
    public class Ticket
    {
        public long ID { get; set; }
        public long? UserID { get; set; }
        public string Type { get; set; }
        public string Text { get; set; }
        public DateTime DateCreated { get; set; }
        public bool IsResoled { get; set; }
        /// <summary>
        /// Nullable, so it can stay null while IsResoled is false.
        /// </summary>
        public DateTime? DateResolved { get; set; }
        public string Email { get; set; }
        public string NameSurname { get; set; }
        public Ticket()
        {
        }

        /// <summary>
        /// Copies all nine properties from other.
        /// </summary>
        public Ticket(Ticket other)
        {
            this.ID = other.ID;
            this.UserID = other.UserID;
            this.Type = other.Type;
            this.Text = other.Text;
            this.DateCreated = other.DateCreated;
            this.IsResoled = other.IsResoled;
            this.DateResolved = other.DateResolved;
            this.Email = other.Email;
            this.NameSurname = other.NameSurname;
        }
    }
}
