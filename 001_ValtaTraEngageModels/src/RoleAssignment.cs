/*
 * Holds two string lists, Added and Removed, each null until set.
 */
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    public class RoleAssignment
    {
        public List<string> Added { get; set; }
        public List<string> Removed { get; set; }
    }
}
