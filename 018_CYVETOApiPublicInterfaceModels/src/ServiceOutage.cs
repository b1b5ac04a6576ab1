/*
 * Service outage notice: its effective window, a daily repeat flag, headline and detail text, an
 * optional reporting start, and a type.
 */
using System;
using CYVETO.Api.PublicInterface.Models.Enums;

namespace CYVETO.Api.PublicInterface.Models
{
    public class ServiceOutage
    {
        public DateTime EffectiveFrom { get; set; }

        public DateTime EffectiveTo { get; set; }

        public bool RepeatDaily { get; set; }

        /// <summary>
        /// Both flags default to true unless they are set.
        /// </summary>
        public bool IsAutomatedOutage { get; set; } = true;

        public bool OutageTimesAreKnown { get; set; } = true;
        public string Headline { get; set; }

        public string Detail { get; set; }

        public DateTime? ReportFrom { get; set; }

        public ServiceOutageType OutageType { get; set; }
    };
}
