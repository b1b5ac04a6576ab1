/*
 * Extension methods that pull display values out of a Schedule or CustomerDetails: address lines,
 * the first address line, postcode, a preferred phone number and meter counts. The address helpers
 * share one fallback order: the first property's address, then the billing address, then a
 * placeholder or empty string. The private ToList flattens an Address into trimmed, non-blank
 * lines and appends the postcode unless Line5 already holds it. Among the Schedule methods, only
 * MeterCount checks for a null schedule or a null Properties list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVETO.Api.PublicInterface.Models;

namespace MobileApp.Shared.Extensions
{
    public static class CustomerDetailExtensions
    {
        public static IEnumerable<string> GetAddress(this Schedule schedule)
        {
            // Only index 0 is checked, so if the first property has a null address the billing
            // address is used, even when a later property has one.
            if (schedule.Properties.Any() && schedule.Properties[0].Address != null)
                return schedule.Properties.First().Address.ToList();
            else if (schedule.BillingAddress != null)
                return schedule.BillingAddress.ToList();
            else
                return new[] { "(Not available)" };
        }

        public static string GetPhoneNumber(this CustomerDetails details)
        {
            if (details.PhoneContacts.Any())
            {
                // A contact flagged IsPreferred wins, otherwise the first contact is used; e.g.
                // contacts [A, B(preferred)] yield B.
                var number = details.PhoneContacts.FirstOrDefault(x => x.IsPreferred) ?? details.PhoneContacts.First();

                // Code and number are joined by one space, e.g. Code "01" and Number "234" give
                // "01 234".
                return $"{number.Code} {number.Number}";
            }

            return "(No phone number on record)";
        }

        private static IEnumerable<string> ToList(this Address address)
        {
            var list = new List<string>
            {
                address.Line1?.Trim(),
                address.Line2?.Trim(),
                address.Line3?.Trim(),
                address.Line4?.Trim(),
                address.Line5?.Trim()
            };

            // The postcode is appended unless Line5 already equals it ignoring case, so Line5 "ab1
            // 2cd" with Postcode "AB1 2CD" does not produce a repeated last line.
            if (!string.IsNullOrEmpty(address.Line5))
            {
                if (!address.Line5.Equals(address.Postcode, StringComparison.InvariantCultureIgnoreCase))
                    list.Add(address.Postcode);
            }
            else
            {
                list.Add(address.Postcode);
            }

            // Nulls from the ?. trims and blank entries are dropped, so the list can be empty when
            // every line and the postcode are blank.
            return list.Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
        }

        public static string AddressLine1(this Schedule schedule)
        {
            if (schedule.Properties.Any() && schedule.Properties[0].Address != null)
                return schedule.Properties[0].Address.Line1;
            else if (schedule.BillingAddress != null)
                return schedule.BillingAddress.Line1;
            else
                return string.Empty;
        }

        public static string AddressPostcode(this Schedule schedule)
        {
            if (schedule.Properties.Any() && schedule.Properties[0].Address != null)
                return schedule.Properties[0].Address.Postcode;
            else if (schedule.BillingAddress != null)
                return schedule.BillingAddress.Postcode;
            else
                return string.Empty;
        }

        public static bool HasProperties(this Schedule schedule)
        {
            return schedule.Properties.Any();
        }

        public static bool HasMeter(this CustomerDetails instance)
        {
            // A null Schedules collection gives false instead of throwing.
            return instance.Schedules?.Any(x => x.IsMeasured) ?? false;
        }

        public static int MeterCount(this Schedule schedule)
        {
            if (schedule == null)
            {
                return 0;
            }
            else if (schedule.Properties == null || schedule.Properties.Count == 0)
                return 0;
            else
                return schedule.Properties
                    .Where(property => property.Meters != null && property.Meters.Count > 0)
                    .Sum(property => property.Meters.Count);
        }
    }
}
