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
    /// Target names the enum (or "Message.Code") the member is copied to; one member may name several targets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class CopyToAttribute : Attribute
    {
        public string Target { get; }
        /// <summary>
        /// Second value of the mark, kept as written for the copy tool that reads it.
        /// </summary>
        public bool Flag { get; }
        public CopyOption Option { get; }

        public CopyToAttribute(string target, bool flag = false, CopyOption option = CopyOption.Default)
        {
            Target = target;
            Flag = flag;
            Option = option;
        }
    }
}
