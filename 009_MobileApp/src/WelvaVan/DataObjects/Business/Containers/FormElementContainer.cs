/*
 * Describes one form field: label, field name, numeric field type, current value as text, choice
 * items, and flags for geo picking and label placement.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class FormElementContainer
    {
        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public string FieldName { get; set; }

        [DataMember]
        public int FormFieldType { get; set; }

        [DataMember]
        public string CurrentValue { get; set; }

        /// <summary>
        /// No constructor sets this list, so it stays null unless a caller or the serializer fills
        /// it.
        /// </summary>
        [DataMember]
        public IList<ComboItemContainer> ComboItems { get; set; }

        [DataMember]
        public bool IsGeoPicker { get; set; }

        [DataMember]
        public bool LabelNoPlaceHolder { get; set; }
    }
}
