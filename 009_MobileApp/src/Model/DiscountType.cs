/*
 * Wraps one string, Type, that names a discount type.
 */
using System;

namespace MobileApp.Model
{
    public class DiscountType
    {
        public string Type { get; set; }
    }
}
