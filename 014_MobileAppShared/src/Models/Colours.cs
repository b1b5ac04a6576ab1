/*
 * Holds the theme colour settings that XmlSerializer reads from the colours section of the XML
 * config. Each value stays a raw string and is converted where used, as MenuItemModel does with
 * ToColor. Element names must match the attribute names exactly, case included, and an element
 * absent from the file leaves its property null.
 */
using System.Xml.Serialization;

namespace MobileApp.Shared.Models
{
    /// <summary>
    /// The root name applies only when this class is deserialized on its own; inside Config, the
    /// element name on Config.Colours is used.
    /// </summary>
    [XmlRoot(ElementName = "colours")]
    public class Colours
    {
        [XmlElement(ElementName = "billsPaymentBackground")]
        public string BillsPaymentBackground { get; set; }

        [XmlElement(ElementName = "billsPaymentTileHighlight")]
        public string BillsPaymentTileHighlight { get; set; }

        [XmlElement(ElementName = "defaultBackground")]
        public string DefaultBackground { get; set; }

        [XmlElement(ElementName = "defaultTileBackground")]
        public string DefaultTileBackground { get; set; }

        [XmlElement(ElementName = "defaultTileText")]
        public string DefaultTileText { get; set; }

        [XmlElement(ElementName = "defaultTileHighlight")]
        public string DefaultTileHighlight { get; set; }

        [XmlElement(ElementName = "logoBackground")]
        public string LogoBackground { get; set; }

        [XmlElement(ElementName = "logonInputBackground")]
        public string LogonInputBackground { get; set; }

        [XmlElement(ElementName = "meterBackground")]
        public string MeterBackground { get; set; }

        [XmlElement(ElementName = "meterBackgroundTileHighlight")]
        public string MeterBackgroundTileHighlight { get; set; }

        [XmlElement(ElementName = "meterOptionBackground")]
        public string MeterOptionBackground { get; set; }

        [XmlElement(ElementName = "navigationTitleBackground")]
        public string NavigationTitleBackground { get; set; }

        [XmlElement(ElementName = "optionBackground")]
        public string OptionBackground { get; set; }

        /// <summary>
        /// IncidentModel uses this for both backgrounds of an incident that is not open.
        /// </summary>
        [XmlElement(ElementName = "primaryActionBackground")]
        public string PrimaryActionBackground { get; set; }

        [XmlElement(ElementName = "primaryActionText")]
        public string PrimaryActionText { get; set; }

        /// <summary>
        /// MenuItemModel's text colour for enabled items when Settings.IsCYVETO is false.
        /// </summary>
        [XmlElement(ElementName = "primaryText")]
        public string PrimaryText { get; set; }

        [XmlElement(ElementName = "secondaryActionBackground")]
        public string SecondaryActionBackground { get; set; }

        [XmlElement(ElementName = "secondaryActionText")]
        public string SecondaryActionText { get; set; }

        /// <summary>
        /// MenuItemModel always uses this for separators, and for enabled item text when
        /// Settings.IsCYVETO is true.
        /// </summary>
        [XmlElement(ElementName = "secondaryText")]
        public string SecondaryText { get; set; }

        [XmlElement(ElementName = "invertedText")]
        public string InvertedText { get; set; }

        [XmlElement(ElementName = "warning")]
        public string Warning { get; set; }

        /// <summary>
        /// IncidentModel.BackColour while the incident is open.
        /// </summary>
        [XmlElement(ElementName = "warningDark")]
        public string WarningDark { get; set; }

        /// <summary>
        /// IncidentModel.BackColourLight while the incident is open.
        /// </summary>
        [XmlElement(ElementName = "warningLight")]
        public string WarningLight { get; set; }

        [XmlElement(ElementName = "selectionHighlight")]
        public string SelectionHighlight { get; set; }

        [XmlElement(ElementName = "sectionHeadingBackground")]
        public string SectionHeadingBackground { get; set; }

        [XmlElement(ElementName = "sectionHeadingText")]
        public string SectionHeadingText { get; set; }

        [XmlElement(ElementName = "outageMessageBackground")]
        public string OutageMessageBackground { get; set; }

        [XmlElement(ElementName = "outageMessageText")]
        public string OutageMessageText { get; set; }

        [XmlElement(ElementName = "outageNoticeBackground")]
        public string OutageNoticeBackground { get; set; }

        [XmlElement(ElementName = "outageNoticeText")]
        public string OutageNoticeText { get; set; }
    }
}
