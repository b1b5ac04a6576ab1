/*
 * Chooses and remembers which of a customer's schedules is the default. The choice is kept in
 * Preferences under "ActiveSchedule-" plus the customer reference with its digits swapped for
 * symbols; when nothing usable is stored, the schedule with the highest Id is picked and saved.
 */
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Models;
using System;
using System.Linq;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MobileApp.Shared.Controllers
{
    public static class ScheduleController
    {
        public static long? DetermineActiveSchedule(CustomerDetails details)
        {

            // The highest Id wins: ids 3, 7 and 5 give 7, while null details or an empty list give
            // null.
            return details?.Schedules.OrderBy(x => x.Id).LastOrDefault()?.Id;

        }

        public static void SetDefaultSchedule(string customerRef, long scheduleId)
        {
            Preferences.Set("ActiveSchedule-" + Obfuscate(customerRef), scheduleId);
        }

        /// <summary>
        /// Returns the stored id, or 0 when no key exists and -1 when reading it fails; in both
        /// cases the newest schedule is stored, so only the next call returns it.
        /// </summary>
        public static long? GetDefaultSchedule(CustomerDetails details)
        {
            var val = 0l;
            var key = "ActiveSchedule-" + Obfuscate(details.ReferenceNumber);

            if (Preferences.ContainsKey(key))
            {
                try
                {
                    // A failed read counts as -1, which the check below treats the same as nothing
                    // stored.
                    val = Preferences.Get(key, -1l);
                }
                catch
                {
                    val = -1l;
                }
            }

            if (val < 1)
            {
                var schedule = DetermineActiveSchedule(details);
                if (schedule != null)
                {
                    SetDefaultSchedule(details.ReferenceNumber, schedule.Value);
                }
            }

            return val;
        }

        /// <summary>
        /// Keeps the current customer details and only swaps the selected schedule id.
        /// </summary>
        public static void ChangeSchedule(long scheduleId)
        {
            var currentCustomerDetails = UserContext.Current.CustomerDetails;
            UserContext.Current.SetCustomerDetails(currentCustomerDetails, scheduleId);
        }

        /// <summary>
        /// Replaces each digit 0–9 with its own non-digit symbol and leaves other characters
        /// unchanged; a null reference throws.
        /// </summary>
        private static string Obfuscate(string text)
        {
            var obfuscatedText = text.Replace("0", "?");
            obfuscatedText = obfuscatedText.Replace("1", ":");
            obfuscatedText = obfuscatedText.Replace("2", "&");
            obfuscatedText = obfuscatedText.Replace("3", "\\");
            obfuscatedText = obfuscatedText.Replace("4", "/");
            obfuscatedText = obfuscatedText.Replace("5", "+");
            obfuscatedText = obfuscatedText.Replace("6", "(");
            obfuscatedText = obfuscatedText.Replace("7", "-");
            obfuscatedText = obfuscatedText.Replace("8", "z");
            obfuscatedText = obfuscatedText.Replace("9", ".");
            return obfuscatedText;
        }

        private static bool ContainsNumber(string text)
        {
            return text.Any(char.IsDigit);
        }

        private static string Unobfuscate(string obfuscatedText)
        {
            var text = obfuscatedText.Replace("?", "0");
            text = text.Replace(":", "1");
            text = text.Replace("&", "2");
            text = text.Replace("\\", "3");
            text = text.Replace("/", "4");
            text = text.Replace("+", "5");
            text = text.Replace("(", "6");
            text = text.Replace("-", "7");
            text = text.Replace("z", "8");
            text = text.Replace(".", "9");
            return text;
        }
    }
}
