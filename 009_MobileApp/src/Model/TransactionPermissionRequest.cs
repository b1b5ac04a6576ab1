/*
 * Asks for a terminal's transaction permissions by merchant id and terminal id.
 */
using System.Web;

namespace MobileApp.Model
{
    public class TransactionPermissionRequest
    {
        public string MerchantId { get; set; }
        public string TerminalId { get; set; }
    }
}
