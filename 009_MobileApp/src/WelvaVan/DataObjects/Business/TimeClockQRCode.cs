/*
 * Time-clock payload with very short wire names, such as "tc" for TimeClockId and "sy" for
 * IsSynchronized, which keeps the serialized text small.
 */
using WelvaVan.DataObjects.Enums;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class TimeClockQRCode
    {
        [DataMember(Name = "tc")]
        public int TimeClockId { get; set; }

        [DataMember(Name = "c")]
        public int CompanyId { get; set; }

        [DataMember(Name = "t")]
        public string Time { get; set; }

        /// <summary>
        /// IsSynchronized is an int on the wire, while ProjectManager is a bool.
        /// </summary>
        [DataMember(Name = "sy")]
        public int IsSynchronized { get; set; }

        [DataMember(Name = "p")]
        public int? ProjectId { get; set; }

        [DataMember(Name = "a")]
        public int? AbsenceId { get; set; }

        [DataMember(Name = "pm")]
        public bool ProjectManager { get; set; }
    }
}
