/*
 * Holds bank details that are set only through the constructor, since every setter is private.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    public class CustomerBankDetails
    {
        public string AccountNumber { get; private set; }
        public string Title { get; private set; }        
        public string Bankid { get; private set; }
        public string SortCord { get; private set; }
        public string[] Schedules { get; private set; }
        /// <summary>
        /// Keeps the schedules array by reference, so a caller who changes its elements afterwards
        /// also changes what this object reports.
        /// </summary>
        public CustomerBankDetails(string accountNumber, string title, string bankid, string sortCord, string[] schedules) {
            AccountNumber = accountNumber;
            Title = title;
            Bankid = bankid;
            SortCord = sortCord;
            Schedules = schedules;
        }
    }
}
