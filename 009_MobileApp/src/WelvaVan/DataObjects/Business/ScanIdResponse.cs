/*
 * Scan response carrying the url that opens the booking page.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ScanIdResponse : ResponseBase
    {
        [DataMember(Name = "url")]
        public string Url { get; set; }
    }
}
