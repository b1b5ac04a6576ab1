/*
 * Describes one section of a display page, with its fields and its own child sections. Because
 * ChildSections holds further DisplaySection objects, sections form a tree, and any code that
 * walks it must recurse through each level.
 */
using System.Collections.Generic;
using ValtaTra.Engage.Portable.Enums;

namespace ValtaTra.Engage.Models
{
    public class DisplaySection:BaseEntity
    {
        public long PageId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public int SectionOrder { get; set; }
        public SectionControlType SectionControlType { get; set; }
        public SectionType SectionType { get; set; }
        public bool ShowPanel { get; set; }
        public string DisplayCriteria { get; set; }
        public IEnumerable<DisplayField> DisplayFields { get; set; }
        public IEnumerable<DisplaySection> ChildSections { get; set; }
    }
}
