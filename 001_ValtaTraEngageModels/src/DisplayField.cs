/*
 * Describes one field on a display page: where it sits (order, row, span, group), what type it is,
 * its value and default, and the rules for editing and checking it. Conditions, validation
 * expressions and lookup parameters are stored as strings for other code to evaluate.
 */
using System;
using ValtaTra.Engage.Portable.Enums;

namespace ValtaTra.Engage.Models
{
    public class DisplayField:BaseEntity
    {
        public int ParentId { get; set; }
        public string EncodedId { get; set; }
        public string Prompt { get; set; }
        public bool Visible { get; set; }
        public int FieldOrder { get; set; }
        public int Span { get; set; }
        public int Row { get; set; }
        public long PageId { get; set; }
        public long FieldId { get; set; }
        /// <summary>
        /// Nullable, so it is null when no group has been set.
        /// </summary>
        public long? DisplayGroupId { get; set; }
        public string Name { get; set; }
        public DisplayFieldType FieldType { get; set; }
        public bool KeyColumn { get; set; }
        public string Value { get; set; }
        public string DefaultValue { get; set; }
        public bool Editable { get; set; }
        public bool Mandatory { get; set; }
        public string MandatoryCondition { get; set; }
        /// <summary>
        /// Both are nullable, so an unset length limit is null rather than 0.
        /// </summary>
        public int? MinLength { get; set; }
        public int? MaxLength { get; set; }
        public string Tooltip { get; set; }
        public string RegExValidation { get; set; }
        public string SqlValidation { get; set; }
        public string InputMask { get; set; }
        public string LookupCode { get; set; }
        public string LookupParameters { get; set; }
        public bool LookupShowSearch { get; set; }
        public string DisplayCriteria { get; set; }
    }
}
