using System;

namespace MobileApp
{
    /// <summary>
    /// Marks types whose members the linker must keep (the entity tables are filled by reflection).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
