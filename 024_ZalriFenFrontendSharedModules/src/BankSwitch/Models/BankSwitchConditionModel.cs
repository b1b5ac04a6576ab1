/*
 * Describes one bank switch condition document by its hashed id, with a description, a required
 * flag, a MIME type and a file size.
 */
namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Models
{
    public class BankSwitchConditionModel
    {
        public string HashedId { get; set; }
        public string Description { get; set; }
        public bool IsRequired { get; set; }
        public string MimeType { get; set; }
        public int FileSize { get; set; }
    }
}
