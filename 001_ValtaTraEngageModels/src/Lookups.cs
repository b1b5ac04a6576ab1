/*
 * Models lookup lists. Lookup wraps the items of one list, and LookupListItem is a code, value and
 * display text. LookupDef describes a lookup with its SQL text and a list of parameter strings,
 * and LookupLabelValue is a label and value pair.
 */
using System.Collections.Generic;
using System.Linq;
using ValtaTra.Engage.Portable.Enums;

namespace ValtaTra.Engage.Models
{
    public class Lookup
    {
        /// <summary>
        /// Starts empty, so lookupItemValues is not null unless null is assigned.
        /// </summary>
        private List<LookupListItem> _lookupItemValues = new List<LookupListItem>();
        public List<LookupListItem> lookupItemValues
        {
            get
            {
                return _lookupItemValues;
            }
            set
            {
                _lookupItemValues = value;
            }
        }
    }

    public class LookupListItem
    {
        public string Code { get; set; }
        public string Value { get; set; }
        public string Display { get; set; }
    }
    public class LookupDef:BaseEntity
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public bool DefaultOption { get; set; }
        public string SqlText { get; set; }
        public LookupType LookupType { get; set; }
        public List<string> Parameters { get; set; }
        public bool HighCardinality { get; set; }
    }

    public class LookupLabelValue
    {
        public string Label { get; set; }
        public string Value { get; set; }
    }
    
}
