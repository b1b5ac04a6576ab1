/*
 * Request carrying a user string, nullable latitude and longitude, and address parts with a
 * country ISO code. All location fields are nullable values or strings, so any of them may be
 * absent.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class GeolocalizationRequest : RequestBase
    {
        [DataMember]
        public string EmployeeUser { get; set; }
        [DataMember]
        public double? Latitude { get; set; }
        [DataMember]
        public double? Longitude { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public string StreetNumber { get; set; }
        [DataMember]
        public string Zip { get; set; }
        [DataMember]
        public string City { get; set; }
        [DataMember]
        public string CountryISO { get; set; }
    }
}
