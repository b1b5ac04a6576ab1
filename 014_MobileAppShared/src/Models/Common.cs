/*
 * Holds the general app settings from the common section of the XML config: a version string, a
 * dummy-data switch, and the web and social links and paths the app opens.
 */
using System;
using System.Xml.Serialization;

namespace MobileApp.Shared.Models
{
    [XmlRoot(ElementName = "common")]
    public class Common
    {
        [XmlElement(ElementName = "version")]
        public string Version { get; set; }
        /// <summary>
        /// XmlSerializer reads this as an xsd:boolean, so the element must hold true, false, 1 or
        /// 0; other text makes deserialization fail, and a missing element leaves it false.
        /// </summary>
        [XmlElement(ElementName = "useDummyData")]
        public bool UseDummyData { get; set; }
        [XmlElement(ElementName = "website")]
        public string Website { get; set; }
        [XmlElement(ElementName = "broucherwebsite")]
        public string BroucherWebsite { get; set; }
        [XmlElement(ElementName = "facebook")]
        public string Facebook { get; set; }
        [XmlElement(ElementName = "twitter")]
        public string Twitter { get; set; }
        [XmlElement(ElementName = "reportALeakUri")]
        public string ReportALeakUri { get; set; }
        [XmlElement(ElementName = "helpAndAdvicePath")]
        public string HelpAandAdvicePath { get; set; }
        [XmlElement(ElementName = "makePaymentUri")]
        public string MakePaymentUri { get; set; }
        [XmlElement(ElementName = "payNowPath")]
        public string PayNowPath { get; set; }
        [XmlElement(ElementName = "myAccountSignOutUri")]
        public string MyAccountSignOutUri { get; set; }
        [XmlElement(ElementName = "ddGuaranteePath")]
        public string DDGuaranteePath { get; set; }
    }
}
