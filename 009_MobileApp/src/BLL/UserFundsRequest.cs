/*
 * Records a user's request for an amount of funds, with its date, acceptance and payment flags and
 * the nullable AcceptedID and PaidID.
 */
using System;

namespace MobileApp.BLL
{
    public class UserFundsRequest
    {
        public long ID { get; set; }
        public long UserID { get; set; }
        public decimal Value { get; set; }
        public DateTime DateAdded { get; set; }
        /// <summary>
        /// A nullable bool gives three states: null, true or false.
        /// </summary>
        public bool? Accepted { get; set; }
        public bool Paid { get; set; }
        public long? AcceptedID { get; set; }
        public long? PaidID { get; set; }
        public UserFundsRequest()
        {
        }

        /// <summary>
        /// Copies all eight properties, nulls included.
        /// </summary>
        public UserFundsRequest(UserFundsRequest other)
        {
            this.ID = other.ID;
            this.UserID = other.UserID;
            this.Value = other.Value;
            this.DateAdded = other.DateAdded;
            this.Accepted = other.Accepted;
            this.Paid = other.Paid;
            this.AcceptedID = other.AcceptedID;
            this.PaidID = other.PaidID;
        }
    }
}
