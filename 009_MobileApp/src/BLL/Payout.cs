/*
 * Records a payout amount for a user, with the date it was added and completion and active flags.
 */
using System;

namespace MobileApp.BLL
{
    public class Payout
    {
        public long ID { get; set; }
        public long UserID { get; set; }
        public decimal PayVal { get; set; }
        public DateTime DateAdded { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsActive { get; set; }
        public Payout()
        {
        }

        /// <summary>
        /// Copies all six properties from other; DateTime is a value type, so the copy holds its
        /// own date.
        /// </summary>
        public Payout(Payout other)
        {
            this.ID = other.ID;
            this.UserID = other.UserID;
            this.PayVal = other.PayVal;
            this.DateAdded = other.DateAdded;
            this.IsCompleted = other.IsCompleted;
            this.IsActive = other.IsActive;
        }
    }
}
