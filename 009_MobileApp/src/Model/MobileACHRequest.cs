/*
 * Carries an ACH payment request: account and routing numbers, account and transaction types, the
 * amount, and the calling user's ids and app name.
 */
using System.Web;

namespace MobileApp.Model
{
    public class MobileACHRequest
    {
        public int UserId { get; set; }
        public string AccountNumber { get; set; }
        public string RoutingNumber { get; set; }
        public bool IsSubUser { get; set; }
        public string LoggedInUserName { get; set; }
        public string TransactionType { get; set; }
        public string AccountType { get; set; }
        /// <summary>
        /// Amount is a double, so cents are held as the nearest binary fraction.
        /// </summary>
        public double Amount { get; set; }
        public string AppName { get; set; }

        public int ParentUserId { get; set; }
    }
}
