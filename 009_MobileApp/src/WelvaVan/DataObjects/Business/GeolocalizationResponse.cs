/*
 * Reply with the same location fields as the request but without the user field. Because
 * coordinates and address parts are all nullable or strings, either group may come back empty.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class GeolocalizationResponse : ResponseBase
    {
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
