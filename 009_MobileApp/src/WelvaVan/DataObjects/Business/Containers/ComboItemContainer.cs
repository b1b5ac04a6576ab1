/*
 * One value and text pair, used as an entry of a form element's ComboItems list.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class ComboItemContainer
    {
        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string Text { get; set; }
    }
}
