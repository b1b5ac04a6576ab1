/*
 * Carries a document's bytes, type, file name, URL and source with the BaseModel fields; nothing
 * ties DocSize to the length of DocData.
 */
using System;

namespace ValtaTra.Engage.Models
{
    public class Document : BaseModel
    {
        public int DocSize { get; set; }
        public byte[] DocData { get; set; }
        public string DocType { get; set; }
        public string DocFilename { get; set; }
        public Uri DocUrl { get; set; }
        public string DocSource { get; set; }
    }
}
