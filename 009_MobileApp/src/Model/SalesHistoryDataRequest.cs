/*
 * Holds a start and end date as raw strings; nothing here parses them or checks that StartDate
 * comes before EndDate.
 */
namespace MobileApp.Model
{
    public class SalesHistoryDataRequest
    {
        #region "Public Property"
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        #endregion

        #region "Constructor"

        public SalesHistoryDataRequest()
        {
            //Blank Constructor
        }
        #endregion
    }
}
