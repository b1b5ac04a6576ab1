/*
 * Provides a string extension that reports whether the input contains at least one of several
 * substrings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValtaTra.Engage.Models;
using MobileApp.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static System.String;

namespace MobileApp
{
    public static class PaymentExtensions
    {
        public static bool ContainsSet(this string input, string[] set)
        {
            var found = new Dictionary<string, bool>();

            foreach (var entry in set)
            {
                found[entry] = input.Contains(entry);
            }

            // An empty set leaves the map empty and gives false; for example, "abc" with {"x","b"}
            // maps x to false and b to true, so the result is true.
            return found.ContainsValue(true);
        }
    }
}
