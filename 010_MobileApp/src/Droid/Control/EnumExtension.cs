using Android.Views.InputMethods;
using MobileApp.Common.Enums;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace MobileApp.Droid.Control
{
    /// <summary>
    /// Helper class to extend enumeration functionality.
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// Get the <see cref="Android.Views.InputMethods.ImeAction"/>-variant from a <see cref="ReturnKeyType"/>.
        /// </summary>
        /// <param name="value">The <see cref="ReturnKeyType"/> to get the <see cref="Android.Views.InputMethods.ImeAction"/> for.</param>
        /// <returns>The <see cref="Android.Views.InputMethods.ImeAction"/> for the given type.</returns>
        public static ImeAction GetValueFromDescription(this ReturnKeyType value)
        {
            // Matching below compares each ImeAction field's Description attribute, or its name
            // when there is none, with the ReturnKeyType name.
            var type = typeof(ImeAction);

            if (!type.IsEnum)
            {
                throw new InvalidOperationException();
            }

            // Public static fields are the enum members, and the first match in field order wins.
            foreach (FieldInfo field in type.GetFields())
            {
                if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description == value.ToString())
                    {
                        return (ImeAction)field.GetValue(null);
                    }
                }
                else
                {
                    if (field.Name == value.ToString())
                    {
                        return (ImeAction)field.GetValue(null);
                    }
                }
            }

            // Reached when no ImeAction member matches the ReturnKeyType name, so every
            // ReturnKeyType used must have a same-named ImeAction member or description.
            throw new NotSupportedException($"Not spported on Android: {value}");
        }
    }
}
