/*
 * Reply holding the server's DateTime and an integer ProcessingTime. Both are value types, so
 * neither can arrive as null.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business
{
    public class TimeClockServerTimeResponse : ResponseBase
    {
        public TimeClockServerTimeResponse()
        {
        }

        [DataMember]
        public DateTime ServerTime { get; set; }
        [DataMember]
        public int ProcessingTime { get; set; }
    }
}
