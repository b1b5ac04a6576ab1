/*
 * Describes an incident: affected postcodes, an optional impact probability, name, body text,
 * status, summary, id, URL, created and updated times, and a sort order.
 */
using System;
using CYVETO.Api.PublicInterface.Models.Enums;
namespace CYVETO.Api.PublicInterface.Models
{
    public class Incident
    {
        public string[] Postcodes { get; set;}
        /// <summary>
        /// Nullable so an incident can carry no probability; the initialiser only restates the
        /// default of null.
        /// </summary>
        public IncidentImpactProbability? ImpactProbability { get; set; } = null;
        public string Name { get; set; }
        public string BodyText { get; set; }
        public string Status { get; set; }
        public string Summary { get; set; }
        public int Id { get; set; }
        public string Url { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public int SortOrder { get; set; }
    }
}
