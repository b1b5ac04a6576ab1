/*
 * Reply holding only a confirmation message text beyond the inherited warnings and errors.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ValidationAgainResponse : ResponseBase
    {
        [DataMember]
        public string ActionConfirmMessage { get; set; }
    }
}
