/*
 * Wraps a payload for the mobile API with an optional authentication flag; both members are data
 * members written and read by the data contract serializer.
 */
using System.Runtime.Serialization;

namespace ValtaTra.Engage.Models.Mobile
{
    /// <summary>
    /// Payload is declared as object, so the data contract serializer can only handle a runtime
    /// type listed in these KnownType attributes, and a payload of any other type fails with a
    /// serialization exception. Add an entry here whenever a new model is returned as a payload.
    /// </summary>
    [DataContract]
    [KnownType(typeof(BaseModel))]
    [KnownType(typeof(Contacts))]
    [KnownType(typeof(ContactUsDetails))]
    [KnownType(typeof(Devices))]
    [KnownType(typeof(Document))]
    [KnownType(typeof(DynamicDataSet))]
    [KnownType(typeof(Invoices))]
    [KnownType(typeof(Invoice))]
    [KnownType(typeof(Lookup))]
    [KnownType(typeof(Meters))]
    [KnownType(typeof(AuthenticatedConfiguration))]
    [KnownType(typeof(UnauthenticatedConfiguration))]
    [KnownType(typeof(HashResult))]
    [KnownType(typeof(Notifications))]
    [KnownType(typeof(Notification))]
    [KnownType(typeof(Payments))]
    [KnownType(typeof(Reads))]
    [KnownType(typeof(Sites))]
    [KnownType(typeof(Statements))]
    [KnownType(typeof(Usage))]
    [KnownType(typeof(User))]
    [KnownType(typeof(TokenProviderResponse))]
    [KnownType(typeof(CustomerAccounts))]
    [KnownType(typeof(CustomerAccount))]
    [KnownType(typeof(DirectDebitDetails))]
    [KnownType(typeof(PaymentProviderRequest))]
    [KnownType(typeof(RegistrationStatus))]
    [KnownType(typeof(Chart))]
    [KnownType(typeof(object))]
    public class Message
    {
        /// <summary>
        /// Nullable, so the flag can be absent rather than false.
        /// </summary>
        [DataMember]
        public bool? IsAuthenticated { get; set; }
        
        [DataMember]
        public object Payload { get; set; }
    }
}
