/*
 * Records a query string and its type together with a user ID.
 */
namespace MobileApp.BLL
{
    public class LogQueryModel
    {
        public long UserId { get; set; }
        public string QueryType { get; set; }
        public string Query { get; set; }
    }
}
