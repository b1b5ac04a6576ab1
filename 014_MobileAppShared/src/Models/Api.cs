using System;
using System.Xml.Serialization;

namespace MobileApp.Shared.Models
{
    [XmlRoot(ElementName = "api")]
    public class Api
    {
        [XmlElement(ElementName = "uriBase")]
        public string UriBase { get; set; }

        /// <summary>
        /// The timeout is kept as a raw string, and its parsing and units are left to the API
        /// client.
        /// </summary>
        [XmlElement(ElementName = "SSWAPITimeout")]
        public string ApiTimeout { get; set; }
        
        [XmlElement(ElementName = "clientId")]
        public string ClientId { get; set; }

        [XmlElement(ElementName = "clientSecret")]
        public string ClientSecret { get; set; }

        /// <summary>
        /// The period in minutes that the CustomerDetails will be stored before needing a fresh call to the API
        /// </summary>
        [XmlElement(ElementName ="customerDetailsFetchPeriodMins")]
        public Int32 FetchPeriodMins_CustomerDetails { get; set; }

        /// <summary>
        /// Absent elements deserialize to 0 for these Int32 periods.
        /// </summary>
        [XmlElement(ElementName ="incidentsFetchPeriodMins")]
        public Int32 FetchPeriodMins_Incidents { get; set; }

        [XmlElement(ElementName ="outagesFetchPeriodMins")]
        public Int32 FetchPeriodMins_Outages { get; set; }
    }
}
