/*
 * Asks for the settings of the time clock identified by the TimeClockUser string.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class TimeClockParametersRequest : RequestBase
    {
        [DataMember]
        public string TimeClockUser { get; set; }
    }
}
