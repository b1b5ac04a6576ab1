/*
 * Extension that returns the DescriptionAttribute text of an enum value, or the value's ToString
 * when there is none. The struct constraint still admits types such as int, so non-enum types are
 * rejected at run time. The attribute is read by reflection from the member whose name matches the
 * value.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Application.Shared.Extensions
{
    public static class EnumExtensions
    {
        public static string GetDescription<T>(this T enumValue)
            where T : struct
        {
            var type = enumValue.GetType();
            if (!type.IsEnum)
            {
                throw new ArgumentException("enumValue must be of Enum type", nameof(enumValue));
            }

            // A combined flags value such as "A, B", or an undefined number such as "5", matches
            // no member name. The array is then empty and the ToString fallback is used.
            var memberInfo = type.GetMember(enumValue.ToString());

            if (!memberInfo.Length.Equals(0))
            {
                var attributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (!attributes.Length.Equals(0))
                {
                    return ((DescriptionAttribute)attributes[0]).Description;
                }
            }

            //If we have no description attribute, just return the ToString of the enum
            return enumValue.ToString();
        }
    }
}
