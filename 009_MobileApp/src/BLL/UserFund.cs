/*
 * Records a user's fund entry with debit, credit and balance amounts and a user reference string.
 */
namespace MobileApp.BLL
{
    public class UserFund
    {
        public long ID { get; set; }
        public long UserID { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public decimal Balance { get; set; }
        public string UserReference { get; set; }
        public UserFund()
        {
        }

        /// <summary>
        /// Copies all six values; Balance is copied as stored, not recomputed from Debit and
        /// Credit.
        /// </summary>
        public UserFund(UserFund other)
        {
            this.ID = other.ID;
            this.UserID = other.UserID;
            this.Debit = other.Debit;
            this.Credit = other.Credit;
            this.Balance = other.Balance;
            this.UserReference = other.UserReference;
        }
    }
}
