/*
 * Records one signature on a document: when it was made, by whom and through which channel.
 */
using System;

namespace ZalriFen.Frontend.Shared.Modules.Documents.Models
{
    public class SignDocumentModel
    {
        public DateTime Date { get; set; }

        public string User { get; set; }

        public string ChannelDescription { get; set; }
    }
}
