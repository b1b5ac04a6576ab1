// Stands in for the missing QuaroNo core library: names the target the CopyTo marks of an enum describe.
using System;

namespace QuaroNo.Copier.Attributes
{
    [AttributeUsage(AttributeTargets.Enum)]
    public class DescribesCopiedToAttributesAttribute : Attribute
    {
        public string Target { get; }

        public DescribesCopiedToAttributesAttribute(string target)
        {
            Target = target;
        }
    }
}
