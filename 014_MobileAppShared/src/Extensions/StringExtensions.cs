/*
 * Formatting helpers that turn model values into display strings: addresses joined by commas or
 * line breaks, day ordinals, currency, dates and reading types, plus a few Schedule address
 * queries. The Address overloads all go through ToArray, which builds trimmed, non-blank lines and
 * appends the postcode unless Line5 already matches it. Currency always uses the shared en-GB
 * culture field, while dates use the current thread culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Forms;

namespace MobileApp.Shared.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Public, static and not readonly, so any caller can reassign the culture that
        /// ToDisplayCurrency uses.
        /// </summary>
        public static CultureInfo enGbCulture = CultureInfo.GetCultureInfo("en-gb");

        public static Color ToColor(this string instance)
        {
            return Color.FromHex(instance);
        }

        public static string ToDisplayAddress(this IEnumerable<string> instance)
        {
            return string.Join(", ", instance);
        }

        public static string ToDisplayAddress(this Address instance)
        {
            return ToDisplayAddress(instance.ToArray());
        }

        /// <summary>
        /// Only 1 and 2 have their own suffixes; every other value takes "th".
        /// </summary>
        public static string ToDisplayDay(this byte instance)
        {
            if (instance == 1)
            {
                return "1st";
            }
            else if (instance == 2)
            {
                return "2nd";
            }
            else
            {
                return $"{instance}th";
            }
        }

        /// <summary>
        /// Block puts each line on its own row, separated by CRLF; Line and any other value fall
        /// through to a single comma-separated line.
        /// </summary>
        public static string ToDisplayAddress(this Address address, AddressLayout addressLayout)
        {
            switch (addressLayout)
            {
                case AddressLayout.Block:
                    return string.Join("\r\n", address.ToArray());
            }

            return string.Join(", ", address.ToArray());
        }

        public static string[] ToArray(this Address address)
        {
            var list = new List<string>
            {
                address.Line1?.Trim(),
                address.Line2?.Trim(),
                address.Line3?.Trim(),
                address.Line4?.Trim(),
                address.Line5?.Trim()
            };

            // The postcode is skipped when Line5 already equals it ignoring case; when Line5 is
            // null or empty, the postcode is always added.
            if (!string.IsNullOrEmpty(address.Line5))
            {
                if (!address.Line5.Equals(address.Postcode, StringComparison.InvariantCultureIgnoreCase))
                    list.Add(address.Postcode);
            }
            else
            {
                list.Add(address.Postcode);
            }

            // Null and whitespace-only entries are removed, so an address with no usable parts
            // gives an empty array.
            return list.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
        }

        public static string ToDisplayCurrency(this decimal instance)
        {
            // The sign is dropped, so -12.5m and 12.5m both show as £12.50.
            return Math.Abs(instance).ToString("c", enGbCulture);
        }

        public static bool AddressesAreTheSame(this Schedule schedule)
        {
            // True only when a billing address exists, some property has an address, and the
            // billing address equals the first property's address under Address.Equals.
            return schedule.BillingAddress != null && schedule.Properties.Any() && schedule.Properties.Any(x => x.Address != null) && schedule.BillingAddress.Equals(schedule.Properties[0].Address);
        }

        public static bool HasSupplyAddress(this Schedule schedule)
        {
            return schedule.Properties.Any() && schedule.Properties.First().Address != null;
        }

        public static Address GetSupplyAddress(this Schedule schedule)
        {
            // Returns null both when there are no properties and when the first property has no
            // address.
            return schedule.Properties.Any() ? schedule.Properties.First().Address : null;
        }

        public static string Summary(this Schedule schedule)
        {
            return $"{schedule.Id} {(schedule.IsDomestic ? "Domestic" : "Commercial")} supply at {schedule.AddressLine1()} {schedule.AddressPostcode()}";
        }

        public static bool IsMetered(CustomerDetails details)
        {
            // Not an extension method. It reads only the first schedule's first property, and
            // First throws if either collection is empty.
            return details.Schedules.First().Properties.First().Meters.Any();
        }

        public static string ToDisplayDate(this DateTime instance, bool useLongFormat = false)
        {
            // default(DateTime) is treated as no date and gives null.
            if (instance == default)
            {
                return null;
            }

            if (useLongFormat)
            {
                // "MMMM" gives the full month name and "MMM" the short name, both in the current
                // culture.
                return instance.ToString("dd MMMM yyyy");
            }

            return instance.ToString("dd MMM yyyy");
        }

        public static string ToDisplayDate(this DateTime? instance, bool useLongFormat = false)
        {
            // Null and default both give null, matching the non-nullable overload.
            if (!instance.HasValue || instance.Value == default)
            {
                return null;
            }

            return instance.Value.ToDisplayDate(useLongFormat);
        }

        public static string ToDisplayValue(this string instance)
        {
            // Matching is exact and case-sensitive; any other value, including null, is shown as
            // "Customer Reading".
            switch (instance)
            {
                case "System Estimated":
                case "Manual Estimated":
                    return "Estimate";
                case "Actual":
                    return "Actual";
                default:
                    return "Customer Reading";
            }
        }

        /// <summary>
        /// Chooses the separator in ToDisplayAddress: Line joins with ", " and Block with CRLF.
        /// </summary>
        public enum AddressLayout
        {
            Line = 0,
            Block = 1
        }
    }
}
