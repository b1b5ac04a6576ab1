/*
 * Plain data shapes for invoice attachments. InvoiceAttachmentRequest names an invoice, a user and
 * a file name, and passes the attachment content as one string. The two reply classes describe a
 * stored file by id, reference and URL; only InvoiceAttachmentResponse adds FileSize and
 * CreatedBy.
 */
using MobileApp.Utility;

namespace MobileApp.Model
{
    public class InvoiceAttachmentRequest
    {
        public string InvoiceNumber { get; set; }
        public string LoggedInUserName { get; set; }
        public string Attachments { get; set; }
        public string FileName { get; set; }
    }
    /// <summary>
    /// A Key and Data pair held as strings. The request's Attachments property is a string, not an
    /// instance of this class.
    /// </summary>
    public class Attachments
    {
        public string Data { get; set; }
        public string Key { get; set; }
    }
    public class InvoiceAttachmentResponse
    {
        public int Id { get; set; }
        public int? InvoiceId { get; set; }
        public string ReferenceId { get; set; }
        public string FileName { get; set; }
        public bool IsDelete { get; set; }
        public string FilePathUrl { get; set; }
        public string FileSize { get; set; }
        public string CreatedBy { get; set; }
    }
    public class InvoiceAttachmentsResponse
    {
        public int Id { get; set; }
        public int? InvoiceId { get; set; }
        public string ReferenceId { get; set; }
        public string FileName { get; set; }
        public bool IsDelete { get; set; }
        public string FilePathUrl { get; set; }
    }
}
