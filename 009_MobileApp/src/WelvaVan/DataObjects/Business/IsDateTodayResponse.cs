/*
 * Answer holding an IsToday flag and today's date split into three integers. This matches the
 * request's Year, Month and Day layout.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    public class IsDateTodayResponse : ResponseBase
    {
        public IsDateTodayResponse()
        {
        }

        [DataMember]
        public bool IsToday { get; set; }
        [DataMember]
        public int TodayYear { get; set; }
        [DataMember]
        public int TodayMonth { get; set; }
        [DataMember]
        public int TodayDay { get; set; }
    }
}
