/*
 * Holds the palette of named colour strings from the namedColours section of the XML config.
 * XmlSerializer matches each all-lowercase element name exactly, such as midcyanblue for
 * MidCyanBlue, and leaves a property null when its element is absent. Values stay strings and are
 * not parsed into colours here.
 */
using System.Xml.Serialization;

namespace MobileApp.Shared.Models
{
    /// <summary>
    /// This root name matters only when the class is deserialized on its own; inside Config, the
    /// element name on Config.NamedColours decides.
    /// </summary>
    [XmlRoot(ElementName = "namedColours")]
    public class NamedColours
    {
        //== Primary Colours

        [XmlElement(ElementName = "cyanblue")]
        public string CyanBlue { get; set; }
        [XmlElement(ElementName = "white")]
        public string White { get; set; }
        [XmlElement(ElementName = "black")]
        public string Black { get; set; }
        [XmlElement(ElementName = "purple")]
        public string Purple { get; set; }

        [XmlElement(ElementName = "lightpurple")]
        public string LightPurple { get; set; }

        [XmlElement(ElementName = "navyblue")]
        public string NavyBlue { get; set; }

        [XmlElement(ElementName = "tintednavyblue")]
        public string TintedNavyBlue { get; set; }

        [XmlElement(ElementName = "lightblue")]
        public string LightBlue { get; set; }

        [XmlElement(ElementName = "midgrey")]
        public string MidGrey { get; set; }

        [XmlElement(ElementName = "lightgrey")]
        public string LightGrey { get; set; }

        [XmlElement(ElementName = "darkgrey")]
        public string DarkGrey { get; set; }

        [XmlElement(ElementName = "green")]
        public string Green { get; set; }

        [XmlElement(ElementName = "midcyanblue")]
        public string MidCyanBlue { get; set; }

        [XmlElement(ElementName = "red")]
        public string Red { get; set; }

        [XmlElement(ElementName = "darkred")]
        public string DarkRed { get; set; }

        [XmlElement(ElementName = "mistyrose")]
        public string MistyRose { get; set; }

        [XmlElement(ElementName = "cambridgeblue")]
        public string CambridgeBlue { get; set; }

        [XmlElement(ElementName = "amber")]
        public string Amber { get; set; }

        [XmlElement(ElementName = "darkgreen")]
        public string DarkGreen { get; set; }

        [XmlElement(ElementName = "deepred")]
        public string DeepRed { get; set; }
    }
}
