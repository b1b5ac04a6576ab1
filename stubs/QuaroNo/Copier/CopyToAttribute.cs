// Stands in for the missing QuaroNo core library: marks an enum member to be copied to a target enum or code.
using System;

namespace QuaroNo.Copier
{
    public enum CopyOption
    {
        Default,
        Exception
    }

    /// <summary>
    /// Marks a member as copied to the enum (or "Message.Code") the target names; one member may name several targets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class CopyToAttribute : Attribute
    {
        public CopyToAttribute(string target, bool flag = false, CopyOption option = CopyOption.Default)
        {
        }
    }
}
