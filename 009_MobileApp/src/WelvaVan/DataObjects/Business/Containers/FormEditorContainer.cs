/*
 * Describes a form as a list of form elements plus six strings naming the latitude, longitude,
 * address, zip, city and country fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class FormEditorContainer
    {
        public FormEditorContainer()
        {
            // A new editor starts with no elements in a non-null list.
            this.FormElements = new List<FormElementContainer>();
        }

        [DataMember]
        public IList<FormElementContainer> FormElements { get; set; }

        [DataMember]
        public string LatitudeField { get; set; }

        [DataMember]
        public string LongitudeField { get; set; }

        [DataMember]
        public string AddressField { get; set; }

        [DataMember]
        public string ZipField { get; set; }

        [DataMember]
        public string CityField { get; set; }

        [DataMember]
        public string CountryField { get; set; }
    }
}
