/*
 * Scan request body, carrying the account email and the photo as base64 text.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ScanIdRequest : RequestBase
    {
        [DataMember(Name = "email")]
        public string Email { get; set; }

        [DataMember(Name = "base64ByteArray")]
        public string Base64ByteArray { get; set; }
    }
}
