namespace MobileApp.Shared.Models.Communication
{
    /// <summary>
    /// An attachment of a document or document message, as the document page lists it.
    /// </summary>
    public record Attachment(string AttachmentId, string Name, string MimeType);
}
