/*
 * Extends the document list item with attachments and request details.
 */
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Models
{
    public class DocumentDetailInfoModel : DocumentInfoModel
    {
        public DocumentDetailInfoModel()
        {
            // Only RequestDetails is created here, so it starts empty rather than null;
            // Attachments stays null until it is set.
            RequestDetails = new Dictionary<string, string>();
        }

        public List<DocumentAttachmentModel> Attachments { get; set; }

        public Dictionary<string, string> RequestDetails { get; set; }
    }
}
