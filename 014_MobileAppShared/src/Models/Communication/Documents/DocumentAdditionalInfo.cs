namespace MobileApp.Shared.Models.Communication.Documents
{
    /// <summary>
    /// One detail of the request behind a document (a label and its value).
    /// </summary>
    public record DocumentAdditionalInfo(string Label, string Value);
}
