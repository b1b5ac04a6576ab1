/*
 * Holds a document's id, title, numeric attachment type, extension and raw bytes.
 */
namespace MobileApp.Common.Models;

public class DocumentAttachment
{
    public int Id { get; set; }
    public string Title { get; set; }
    public int AttachmentType { get; set; }
    public string Extension { get; set; }
    public byte[] File { get; set; }
}
