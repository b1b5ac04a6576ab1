/*
 * Settings for one time clock: its id, name and company, an optional project and absence catalog
 * id, two synchronization values, a signature key and an unlock password.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    [DataContract]
    public class TimeClockParametersResponse : ResponseBase
    {
        public TimeClockParametersResponse()
        {
        }

        [DataMember]
        public int TimeClockId { get; set; }
        [DataMember]
        public string ClockName { get; set; }
        [DataMember]
        public int CompanyId { get; set; }
        [DataMember]
        public int? ProjectId { get; set; }
        [DataMember]
        public int? AbsenceCatalogId { get; set; }
        /// <summary>
        /// SynchronizationInSeconds and SynchronizationInSecondsError are kept as two separate
        /// whole-second integers.
        /// </summary>
        [DataMember]
        public int SynchronizationInSeconds { get; set; }
        [DataMember]
        public int SynchronizationInSecondsError { get; set; }
        [DataMember]
        public string SignatureKey { get; set; }
        [DataMember]
        public string UnlockPassword { get; set; }
    }
}
