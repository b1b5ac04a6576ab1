/*
 * Static helpers used across the app: link normalising and opening, runtime permission checks and
 * requests, AES string encryption, MD5 and Base64 encoding, PDF page creation and adding a
 * favorite from a marked URL. CheckPermissions reads each permission's state through
 * PermissionStatusOfPermission and requests only the ones not yet granted. GenerateSessionValue
 * chains two AES calls, and ExtractSessionValue reverses only the second. AddToFavorite parses
 * query values from a URL, stores the favorite and then opens the favorites page.
 */
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using MobileApp.Ui.Container;
using MobileApp.Ui.Helper;
using MobileApp.Ui.ViewElement;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;
using MobileApp.Logic.Containers;

namespace MobileApp.Helpers
{
    public static class TelmerixHelper
    {
        public static string FormatLink(string rawLink)
        {
            if (string.IsNullOrEmpty(rawLink))
            {
                return string.Empty;
            }

            if (!rawLink.Contains(":"))
            {
                rawLink = $"http://{rawLink}";
            }

            return rawLink;
        }

        public static void OpenUri(Uri uri)
        {
            // iOS opens the address through Xamarin.Essentials Launcher; every other platform uses
            // Device.OpenUri.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Launcher.OpenAsync(uri);
            }
            else
            {
                Device.OpenUri(uri);
            }
        }
        #region Permissions

        /// <summary>
        /// Returns true when every requested permission ends up granted, false otherwise.
        /// Already-granted permissions are never requested again. Example: [Camera, Microphone]
        /// with Camera granted and Microphone denied requests only Microphone, and the result
        /// depends on that one answer. An empty list returns true. Any exception, including the
        /// same permission object appearing twice among the ones requested, which makes results.Add
        /// throw, ends in false.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> CheckPermissions(System.Collections.Generic.List<Permissions.BasePlatformPermission> permissionsRequired, string dialogMessageIfInactive = null)
        {
            try
            {
                var permissionsNotGranted = new System.Collections.Generic.List<Permissions.BasePlatformPermission>();

                // On Android SDK 33 and later, StorageWrite entries are removed from the caller's
                // own list in place. The loop runs backwards so RemoveAt does not shift entries it
                // has not visited yet. Only an exact StorageWrite type is removed.
                if (Device.RuntimePlatform == Device.Android && DependencyService.Get<IDeviceHook>().SdkInt() >= 33)
                {
                    // with SDK 33, there is no need to ask for write permission
                    for (int i = permissionsRequired.Count() - 1; i >= 0; i--)
                    {
                        if (permissionsRequired[i].GetType() == typeof(Xamarin.Essentials.Permissions.StorageWrite))
                        {
                            permissionsRequired.RemoveAt(i);
                        }
                    }
                }

                Permissions.BasePlatformPermission permissionItem;

                foreach (var permission in permissionsRequired)
                {
                    permissionItem = permission;

                    var status = await PermissionStatusOfPermission(permissionItem);

                    if (status != Xamarin.Essentials.PermissionStatus.Granted)
                    {
                        permissionsNotGranted.Add(permissionItem);
                    }
                }

                // If nothing is missing, the else branch returns true without showing the dialog.
                if (permissionsNotGranted.Any())
                {
                    if (!string.IsNullOrEmpty(dialogMessageIfInactive))
                    {
                        // The explanation dialog is awaited, so the system prompts appear only
                        // after the user closes it.
                        await NavigationState.NavigationPage.DisplayAlert(GlobalResources.ActionConfirm, dialogMessageIfInactive, GlobalResources.Ok);
                    }

                    // Keyed by the permission object. It holds only the permissions requested in
                    // this call, not the ones already granted.
                    System.Collections.Generic.IDictionary<Permissions.BasePlatformPermission, Xamarin.Essentials.PermissionStatus> results = new System.Collections.Generic.Dictionary<Permissions.BasePlatformPermission, Xamarin.Essentials.PermissionStatus>();

                    foreach (var permission in permissionsNotGranted)
                    {
                        Xamarin.Essentials.PermissionStatus status;
                        permissionItem = permission;

                        // Only the types in this chain are requested. PermissionStatusOfPermission
                        // reports Denied for any other type, so such an entry always lands in
                        // permissionsNotGranted and is then skipped here.
                        if (permissionItem is Permissions.CalendarWrite)
                        {
                            status = await Permissions.RequestAsync<Permissions.CalendarWrite>();
                            results.Add(permissionItem, status);
                        }
                        else if (permissionItem is Permissions.Camera)
                        {
                            status = await Permissions.RequestAsync<Permissions.Camera>();
                            results.Add(permissionItem, status);
                        }
                        else if (permissionItem is Permissions.LocationWhenInUse)
                        {
                            status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                            results.Add(permissionItem, status);
                        }
                        else if (permissionItem is Permissions.LocationAlways)
                        {
                            status = await Permissions.RequestAsync<Permissions.LocationAlways>();
                            results.Add(permissionItem, status);
                        }
                        else if (permissionItem is Permissions.StorageWrite)
                        {
                            status = await Permissions.RequestAsync<Permissions.StorageWrite>();
                            results.Add(permissionItem, status);
                        }
                        else if (permissionItem is Permissions.Microphone)
                        {
                            status = await Permissions.RequestAsync<Permissions.Microphone>();
                            results.Add(permissionItem, status);
                        }
                        else if (permissionItem is Permissions.Speech)
                        {
                            status = await Permissions.RequestAsync<Permissions.Speech>();
                            results.Add(permissionItem, status);
                        }
                        else if (permissionItem is Permissions.ContactsRead)
                        {
                            status = await Permissions.RequestAsync<Permissions.ContactsRead>();
                            results.Add(permissionItem, status);
                        }
                    }

                    // This is reached when every missing permission was of an unhandled type, so
                    // nothing was asked and the method returns false.
                    if (results.Count == 0)
                    {
                        return false;
                    }

                    // Returns true only when every requested permission came back Granted. A
                    // single Denied or other status falls through to the final return false.
                    if (!results.Where(p => p.Value != Xamarin.Essentials.PermissionStatus.Granted).Any())
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static async System.Threading.Tasks.Task<bool> IsPermissionGranted(Xamarin.Essentials.Permissions.BasePlatformPermission permissionItem)
        {
            var status = await PermissionStatusOfPermission(permissionItem);
            return (status == Xamarin.Essentials.PermissionStatus.Granted);
        }

        public static async System.Threading.Tasks.Task<Xamarin.Essentials.PermissionStatus> PermissionStatusOfPermission(Xamarin.Essentials.Permissions.BasePlatformPermission permissionItem)
        {
            // Denied is the default reported for any permission type the chain below does not
            // handle. Because the checks use is, a subclass takes the first branch its base type
            // matches.
            var status = Xamarin.Essentials.PermissionStatus.Denied;
            if (permissionItem is Permissions.CalendarWrite)
            {
                status = await Permissions.CheckStatusAsync<Permissions.CalendarWrite>();
            }
            else if (permissionItem is Permissions.Camera)
            {
                status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            }
            else if (permissionItem is Permissions.LocationWhenInUse)
            {
                status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            }
            else if (permissionItem is Permissions.LocationAlways)
            {
                status = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();
            }
            else if (permissionItem is Permissions.StorageWrite)
            {
                status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            }
            else if (permissionItem is Permissions.Microphone)
            {
                status = await Permissions.CheckStatusAsync<Permissions.Microphone>();
            }
            else if (permissionItem is Permissions.Speech)
            {
                status = await Permissions.CheckStatusAsync<Permissions.Speech>();
            }
            else if (permissionItem is Permissions.ContactsRead)
            {
                status = await Permissions.CheckStatusAsync<Permissions.ContactsRead>();
            }
            return status;
        }

        #endregion
        #region Encryption Methods

        /// <summary>
        /// Returns the digest as 32 lowercase hex characters, two per byte. A null input makes
        /// Encoding.GetBytes throw, and this method does not catch it.
        /// </summary>
        public static string BuildMd5Hash(string textToHash)
        {
            // Step 1, calculate MD5 hash from input 
            using (var md5 = MD5.Create())
            {
                byte[] inputBytes = Encoding.UTF8.GetBytes(textToHash);
                byte[] hash = md5.ComputeHash(inputBytes);

                //Step 2, convert byte array to hex string 
                var sb = new StringBuilder();
                foreach (var b in hash)
                {
                    sb.AppendFormat("{0:x2}", b);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// The key string is used as raw UTF-8 bytes, so its byte length must be one AES accepts:
        /// 16, 24 or 32. A 32-character ASCII key selects AES-256, while a 20-character key makes
        /// the Key setter throw and the method return string.Empty. The output is Base64 text.
        /// </summary>
        public static string EncryptSymmetrical(string text, string key)
        {
            try
            {
                // DecryptSymmetrical builds the same fixed 16-byte IV, and the two methods must
                // match for decryption to succeed.
                var iv = new byte[16];
                byte[] array;
                using (var aes = Aes.Create())
                {
                    aes.Key = Encoding.UTF8.GetBytes(key);
                    aes.IV = iv;

                    var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                    using (var memoryStream = new System.IO.MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            using (var streamWriter = new System.IO.StreamWriter(cryptoStream))
                            {
                                streamWriter.Write(text);
                            }

                            // ToArray runs after the StreamWriter's using block has closed it.
                            // Disposing the writer flushes the CryptoStream and writes the final
                            // padded block; reading earlier would lose that block.
                            array = memoryStream.ToArray();
                        }
                    }
                }

                return Convert.ToBase64String(array);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Expects Base64 produced by EncryptSymmetrical with the same key. Bad Base64, a key of
        /// the wrong length, or padding that fails to check out raises an exception, and the method
        /// returns string.Empty.
        /// </summary>
        public static string DecryptSymmetrical(string cipherText, string key)
        {
            try
            {
                var iv = new byte[16];
                var buffer = Convert.FromBase64String(cipherText);
                using (var aes = Aes.Create())
                {
                    aes.Key = Encoding.UTF8.GetBytes(key);
                    aes.IV = iv;

                    var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                    using (var memoryStream = new System.IO.MemoryStream(buffer))
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            using (var streamReader = new System.IO.StreamReader(cryptoStream))
                            {
                                return streamReader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Serialises the session to JSON and encrypts it with a key that is itself stored
        /// encrypted.
        /// </summary>
        public static string GenerateSessionValue(SessionContainer session, string encryptionKey)
        {
            var jsonSession = JsonConvert.SerializeObject(session);

            // The stored EncryptionKey is first decrypted with the given key to obtain the key
            // that actually encrypts the JSON. If that step fails, it returns an empty string,
            // EncryptSymmetrical then fails too, and the result is string.Empty.
            var realEncryptionKey = TelmerixHelper.DecryptSymmetrical(LogicState.CurrentDataContent.EncryptionKey, encryptionKey);

            return EncryptSymmetrical(jsonSession, realEncryptionKey);
        }

        public static string ExtractSessionValue(string sessionToken, string encryptionKey)
        {
            // The token is URL-decoded first, so Base64 characters such as + and / that were
            // escaped for a URL are restored before decryption. Only one decryption runs here, so
            // a value from GenerateSessionValue needs the key already decrypted there.
            return DecryptSymmetrical(HttpUtility.UrlDecode(sessionToken), encryptionKey);
        }

        public static string Base64Encode(string textToEncode)
        {
            // Returns null, not an empty string, for null or empty input; otherwise it encodes the
            // UTF-8 bytes, so "hi" gives "aGk=".
            if (string.IsNullOrEmpty(textToEncode))
            {
                return null;
            }
            var textBytes = Encoding.UTF8.GetBytes(textToEncode);
            return Convert.ToBase64String(textBytes);
        }

        #endregion
        #region PDF methods
        public static Page BuildPDFPage(int elementId, string title, string url)
        {
            // A URL-type element with no subtype carries the PDF address. The title goes through
            // UiHelper.FormatBarTitle before it is shown in the bar.
            var pageElement = new DataContentPageElement
            {
                Id = elementId,
                Title = UiHelper.FormatBarTitle(title, null),
                Type = (int)ElementType.Url,
                Subtype = (int)ElementSubType.None,
                Url = url
            };

            // Passes no parent page and uses the PDF page type with a slide-from-right transition.
            return PageManager.CreatePageElement((DataContentPage)null, PageType.Pdf, pageElement, null, true, false, PageAnimationType.SlideFromRight);
        }
        #endregion
        #region generic methods

        internal static async System.Threading.Tasks.Task AddToFavorite(int elementId, string elementText, string sourceUrl)
        {
            try
            {
                // Acts only when the URL contains the marker, matched without regard to case; any
                // other URL returns without doing anything.
                if (string.IsNullOrEmpty(sourceUrl) || !sourceUrl.ToUpperInvariant().Contains("TELMERIX_ADD_FAVORITE"))
                {
                    return;
                }

                // Parsing starts at the marker, so a "?" appearing earlier in the URL is ignored
                // and only the query after the marker is read.
                var detailUrl = sourceUrl.Substring(sourceUrl.IndexOf("TELMERIX_ADD_FAVORITE", StringComparison.OrdinalIgnoreCase));
                string[] queryParameters = null;
                if (detailUrl.Contains("?"))
                {
                    // Splits on "&" and drops empty pieces, so "?sort=2&&subtitle=A" gives two
                    // parameters.
                    queryParameters = detailUrl.Substring(detailUrl.IndexOf("?") + 1).Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
                }

                // If a parameter is missing, the element's own text becomes the subtitle and the
                // sort value stays empty.
                var id = elementId;
                var sort = string.Empty;
                var subtitle = elementText;

                if (queryParameters != null)
                {
                    // Prefixes are matched with the exact lowercase names, and the first match
                    // wins when a name repeats.
                    var sortValue = queryParameters.Where(p => p.StartsWith("sort=")).FirstOrDefault();
                    if (sortValue != null)
                    {
                        sort = sortValue.Substring("sort=".Length);
                        // Values are URL-decoded, so "subtitle=My%20Item" gives "My Item" and a
                        // "+" also becomes a space.
                        sort = HttpUtility.UrlDecode(sort);
                    }
                    var subtitleValue = queryParameters.Where(p => p.StartsWith("subtitle=")).FirstOrDefault();
                    if (subtitleValue != null)
                    {
                        subtitle = subtitleValue.Substring("subtitle=".Length);
                        subtitle = HttpUtility.UrlDecode(subtitle);
                    }
                }

                // The favorite is stored before navigation. If a later step throws, the empty
                // catch keeps the favorite but shows no page.
                FavoritesHandler.AddToFavorites(id, sort, subtitle);

                // The favorites page is opened only when the current content includes a page of
                // that type; otherwise the favorite is saved without navigating.
                var filteredPage = LogicState.CurrentDataContent.FilteredPages.FirstOrDefault(p => p.PageType == PageType.Favorites);
                if (filteredPage != null)
                {
                    var page = PageManager.CreatePageElement(filteredPage, PageType.Favorites, filteredPage?.Element, null, false, true);

                    await NavigationState.NavigationPage.Navigation.PushAsync(page);
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion
    }
}
