/*
 * One warning or error entry holding a numeric code and a message, serialized as "code" and
 * "message".
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects
{
    [DataContract]
    public class ResponseStatusItem
    {
        [DataMember(Name = "code")]
        public int Code { get; set; }
        [DataMember(Name = "message")]
        public string Message { get; set; }
    }
}
