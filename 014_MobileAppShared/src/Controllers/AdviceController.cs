/*
 * Looks up contact details, help-and-advice categories and knowledge base articles from the advice
 * API, trying the file cache first and caching whatever the API returns. Each public method
 * follows the same path: read the cached value, and only when it is null and dummy data is off,
 * fetch it with the shared API client and store it under the same key. When dummy data is on and
 * nothing is cached, the methods return null instead of calling the API. Phone numbers are also
 * kept in a static field, so after one successful load later lookups skip both cache and network.
 */
using MobileApp.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Shared.Common;
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Models;
using System.Threading.Tasks;


namespace MobileApp.Shared.Controllers
{
    public class AdviceController
    {
        /// <summary>
        /// Stays null until a load succeeds, so every call to GetPhoneNumber retries the cache and
        /// API while it is null.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<ContactInformation> phoneNumbers;
        public static string GetPhoneNumber(string purpose, string defaultValue)
        {
            if (phoneNumbers == null)
            {
                phoneNumbers = FileCacheHelper.Get<IEnumerable<ContactInformation>>("PhoneNumbers", TimeSpan.FromDays(2));
                if (phoneNumbers == null)
                    phoneNumbers = Task.Run(() => GetPhoneNumbers()).Result;
            }

            try
            {
                // When several entries share a purpose the first one wins, and a missing entry or
                // a null Detail both fall back to defaultValue.
                return phoneNumbers.FirstOrDefault(x => x.Purpose == purpose)?.Detail ?? defaultValue;
            }
            catch (Exception)
            {
                return defaultValue; // Dummy data phone number is null
            }
        }

        static async Task<IEnumerable<ContactInformation>> GetPhoneNumbers()
        {
            // Repeats the two-day cache check so the method gives the same result when called on
            // its own.
            var data = FileCacheHelper.Get<IEnumerable<ContactInformation>>("PhoneNumbers", TimeSpan.FromDays(2));
            if (data == null && !Settings.Common.UseDummyData)
            {
                var client = CommonHelper.GetApiClient();
                data = await client.Get<IEnumerable<ContactInformation>>($"api/v1/Advice/ContactInformation?company={Settings.CompanyNameForApi}");

                // Cache entire list
                FileCacheHelper.Set("PhoneNumbers", data);
            }

            return data;
        }

        public static async Task<IEnumerable<HelpAndAdviceCategory>> GetHelpAndAdviceCategories()
        {
            // Check the cache first
            var helpAndAdviceCategories = FileCacheHelper.Get<IEnumerable<HelpAndAdviceCategory>>("HelpAndAdviceCategories", TimeSpan.FromDays(1));
            if (helpAndAdviceCategories == null && !Settings.Common.UseDummyData)
            {
                var client = CommonHelper.GetApiClient();
                // This endpoint filters by company through a companyFilter parameter, while the
                // other advice endpoints use company.
                var endpoint = "api/v1/Advice/HelpAndAdvice?companyFilter=" + Settings.CompanyNameForApi;
                helpAndAdviceCategories = await client.Get<IEnumerable<HelpAndAdviceCategory>>(endpoint);

                // Cache
                FileCacheHelper.Set("HelpAndAdviceCategories", helpAndAdviceCategories);
            }

            return helpAndAdviceCategories;
        }

        public static async Task<Article> GetKnowledgeBaseArticle(string articleID)
        {
            // Null or empty IDs return null before the cache or API is touched.
            if (articleID == "" || articleID == null)
                return null;

            // Check the cache first
            var fileCacheID = "KBArticle" + articleID;
            var article = FileCacheHelper.Get<Article>(fileCacheID, TimeSpan.FromDays(1));
            if (article == null && !Settings.Common.UseDummyData)
            {
                var client = CommonHelper.GetApiClient();
                article = await client.Get<Article>("api/v1/Advice/Article/" + articleID + "?company=" + Settings.CompanyNameForApi);

                // Cache
                FileCacheHelper.Set(fileCacheID, article);
            }

            return article;
        }
    }
}
