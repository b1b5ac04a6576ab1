/*
 * Reply describing one project for display. It carries an HTML body, a label, map coordinates with
 * a flag for the map button, and the modify permission with its label. It also carries web links
 * and time-clock settings such as company, two synchronization values in seconds, a signature key
 * and a scan label.
 */
using WelvaVan.DataObjects.Business.Containers;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class ProjectInfoResponse : ResponseBase
    {
        /// <summary>
        /// WebLinks starts as an empty list, so a new response can be iterated without a null
        /// check.
        /// </summary>
        public ProjectInfoResponse()
        {
            WebLinks = new List<WebLinkContainer>();
        }
        
        [DataMember]
        public string HtmlString { get; set; }

        /// <summary>
        /// Latitude and Longitude are plain doubles, not nullable, so an absent position arrives as
        /// 0 rather than null.
        /// </summary>
        [DataMember]
        public double Latitude { get; set; }

        [DataMember]
        public double Longitude { get; set; }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public bool ShowMapButton { get; set; }

        [DataMember]
        public bool CanUserModifyProject { get; set; }

        [DataMember]
        public string ModifyProjectLabel { get; set; }

        [DataMember]
        public IList<WebLinkContainer> WebLinks { get; set; }

        [DataMember]
        public bool TimeClockScanActive { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int? ProjectId { get; set; }

        [DataMember]
        public int SynchronizationInSeconds { get; set; }

        [DataMember]
        public int SynchronizationInSecondsError { get; set; }

        [DataMember]
        public string SignatureKey { get; set; }


        [DataMember]
        public string ScanActionLabel { get; set; }

    }
}
