/*
 * Reply carrying one confirmation message alongside the inherited warnings and errors.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ValidationDayChangeResponse : ResponseBase
    {
        [DataMember]
        public string ValidationConfirmMessage { get; set; }
    }
}
