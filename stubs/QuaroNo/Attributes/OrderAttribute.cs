// Stands in for the missing QuaroNo core library: fixes the position of a member when serialized.
using System;

namespace QuaroNo.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class OrderAttribute : Attribute
    {
        public int Order { get; }

        public OrderAttribute(int order)
        {
            Order = order;
        }
    }
}
