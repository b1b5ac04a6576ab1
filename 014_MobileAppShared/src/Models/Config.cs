/*
 * Root of the XML configuration: XmlSerializer maps the four child sections of the config element
 * onto these properties, and any section missing from the file stays null.
 */
using System.Xml.Serialization;
using Microsoft.AppCenter.Crashes;

namespace MobileApp.Shared.Models
{
    [XmlRoot(ElementName = "config")]
    public class Config
    {
        [XmlElement(ElementName = "common")]
        public Common Common { get; set; }
        [XmlElement(ElementName = "api")]
        public Api Api { get; set; }
        [XmlElement(ElementName = "colours")]
        public Colours Colours { get; set; }
        [XmlElement(ElementName = "namedColours")]
        public NamedColours NamedColours { get; set; }
    }
}
