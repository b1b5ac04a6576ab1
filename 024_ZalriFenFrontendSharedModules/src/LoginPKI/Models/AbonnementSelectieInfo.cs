/*
 * Describes one selectable item with its number, kind, name, an optional RubriekNaam and three
 * optional counts. Child items nest in GekoppeldeAbonnementen, forming a tree. Read-only
 * properties turn each nullable count into a show flag and display text.
 */
using System;
using System.Runtime.Serialization;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public class AbonnementSelectieInfo
    {
        /// <summary>
        /// Starts GekoppeldeAbonnementen as an empty list, so a new instance can be walked or added
        /// to without a null check. The public setter can still replace it with null.
        /// </summary>
        public AbonnementSelectieInfo()
        {
            this.GekoppeldeAbonnementen = new System.Collections.Generic.List<AbonnementSelectieInfo>();
        }

        [DataMember]
        public string AbonnementNr { get; set; }
        [DataMember]
        public string SoortAbonnement { get; set; }
        [DataMember]
        public string NaamAbonnement { get; set; }

        [DataMember] public string RubriekNaam { get; set; }
        [DataMember] public int? AantalTeHandtekenenOverschrijvingen { get; set; }
        [DataMember] public int? AantalTeHandtekenenSets { get; set; }
        [DataMember] public int? AantalTeHandtekenenVerrichtingsbestanden { get; set; }

        [DataMember]
        public System.Collections.Generic.List<AbonnementSelectieInfo> GekoppeldeAbonnementen { get; set; }

        public bool HasRubrieknaam => !string.IsNullOrEmpty(RubriekNaam);
        public bool ShowAantalTeHandtekenenOverschrijvingen => AantalTeHandtekenenOverschrijvingen != null;
        /// <summary>
        /// For AantalTeHandtekenenOverschrijvingen = 3 this yields "3" and its Show flag is true.
        /// For null it yields an empty string and the flag is false. The other two count pairs work
        /// the same way.
        /// </summary>
        public string AantalTeHandtekenenOverschrijvingenValue => AantalTeHandtekenenOverschrijvingen != null ? AantalTeHandtekenenOverschrijvingen.Value.ToString() : string.Empty;
        public bool ShowAantalTeHandtekenenSets => AantalTeHandtekenenSets != null;
        public string AantalTeHandtekenenSetsValue => AantalTeHandtekenenSets != null ? AantalTeHandtekenenSets.Value.ToString() : string.Empty;
        public bool ShowAantalTeHandtekenenVerrichtingsbestanden => AantalTeHandtekenenVerrichtingsbestanden != null;
        public string AantalTeHandtekenenVerrichtingsbestandenValue => AantalTeHandtekenenVerrichtingsbestanden != null ? AantalTeHandtekenenVerrichtingsbestanden.Value.ToString() : string.Empty;

        /// <summary>
        /// This is a public field rather than an event, so any holder can overwrite or invoke it.
        /// Nothing in this class raises it.
        /// </summary>
        public System.EventHandler OnAbonnementSelected;
    }
}
