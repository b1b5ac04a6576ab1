/*
 * Logs one state entry for a product listing: the state ID, a description, an optional user
 * comment, its creation time and an optional user ID.
 */
using System;

namespace MobileApp.BLL
{
    public class StateHistory
    {
        public long ID { get; set; }
        /// <summary>
        /// Nullable, so an entry can be stored without a user ID.
        /// </summary>
        public long? UserID { get; set; }
        public long ProductListingID { get; set; }
        public string Description { get; set; }
        public string UserComment { get; set; }
        public DateTime DateCreated { get; set; }
        public long StateID { get; set; }
        public StateHistory()
        {
        }

        /// <summary>
        /// Copies all seven properties from other.
        /// </summary>
        public StateHistory(StateHistory other)
        {
            this.ID = other.ID;
            this.UserID = other.UserID;
            this.ProductListingID = other.ProductListingID;
            this.Description = other.Description;
            this.UserComment = other.UserComment;
            this.DateCreated = other.DateCreated;
            this.StateID = other.StateID;
        }
    }
}
