/*
 * Models a help article through IArticle, holding ratings, search relevance, attachments, several
 * forms of its content and a chat entry point id. Two helpers test that id and the article type.
 * ArticleAttachment lists each attachment's id, name and type.
 */
using System;

using CYVETO.Api.PublicInterface.Interfaces;

namespace CYVETO.Api.PublicInterface.Models
{
    public class Article : IArticle
    {        
        public int ArticleType { get; set; }
        public double AverageRating { get; set; }
        public bool HasAttachments { get; set; }
        public double SearchRelevance { get; set; }
        public ArticleAttachment[] Attachments { get; set; }
        public string Url { get; set; }
        public string ChatEntryPointId { get; set; }
        public long ArticleId { get; set; }
        public string Name { get; set; }
        public string Content { get; set; }
        public string ContentRaw { get; set; }
        public string ContentFullyPathed { get; set; }
        public string Description { get; set; }
        public string Snippet { get; set; }
        public string Summary { get; set; }
        /// <summary>
        /// Joins Name and ArticleId with a space: Name "Billing" and id 42 give "Billing 42", and a
        /// null Name gives " 42".
        /// </summary>
        public string NameAndArticleId => string.Format("{0} {1}", Name, ArticleId);

        public bool ChatIsEnabled()
        {
            // Chat counts as enabled unless the id is null, blank or exactly "0". So " 0" counts
            // as enabled, because it is neither blank nor equal to "0".
            return !string.IsNullOrWhiteSpace(ChatEntryPointId) && ChatEntryPointId != "0";
        }

        public bool IsACBRArticle()
        {
            // True only when ArticleType is 1.
            return ArticleType == 1;
        }
    }

    public class ArticleAttachment
    {
        public long AttachmentId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }
}
