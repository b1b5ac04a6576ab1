/*
 * Static helpers for links and browser opening, runtime permissions, MD5 hashing, AES string
 * encryption for session tokens, Base64, a PDF page and links that add favorites, plus
 * connectivity checks. CheckPermissions relies on PermissionStatusOfPermission and on its own
 * request switch, and both recognize the same fixed set of permission types. The session methods
 * sit on the two AES methods, which must get the same key to round-trip.
 */
using System.Security.Cryptography;
using System.Text;
using System.Web;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic.Containers;
using MobileApp.Logic.Helpers.FileManagement;
using MobileApp.Logic.WSL;
using MobileApp.Ui.Cells;
using MobileApp.Ui.Dialogs;
using MobileApp.Ui.Helpers;
using Newtonsoft.Json;
using Syncfusion.Maui.ImageEditor;
using MobileApp.Ui.Pages;
using MobileApp.Ui.Navigation;
using MobileApp.Translations;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace MobileApp.Logic.Helpers;

public static class TelmerixHelper
{
    public static string FormatLink(string rawLink)
    {
        if (string.IsNullOrEmpty(rawLink))
        {
            return string.Empty;
        }


        bool hasProtocol = rawLink.Contains(':');
        if (!hasProtocol)
        {
            rawLink = $"http://{rawLink}";
        }

        return rawLink;
    }

    /// <summary>
    /// Tries an external browser first and falls back to the system-preferred one; only when both
    /// throw is the invalid-link alert shown.
    /// </summary>
    public static async Task OpenUri(Uri uri)
    {
        try
        {
            await Browser.OpenAsync(uri, BrowserLaunchMode.External);
            return;
        }
        catch (Exception)
        {
            try
            {
                await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
                return;
            }
            catch (Exception)
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
            }
        }
    }

    /// <summary>
    /// Queues OpenUri on the main thread and returns at once without awaiting it; the catch shows
    /// the same alert if OpenUri itself throws, for example from its own alert.
    /// </summary>
    public static void OpenUriInMainThread(Uri uri)
    {
        UiHelper.BeginInvokeOnMainThreadSafe(async () =>
        {
            try
            {
                await OpenUri(uri);
            }
            catch (Exception)
            {
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
            }
        });
    }

    /// <summary>
    /// Returns true without prompting when every listed permission is already granted. Otherwise it
    /// shows the optional explanation once, requests each missing permission, and returns true only
    /// if every request ends granted. It returns false when no missing permission is of a
    /// recognized type, when any request is refused, and on any exception, because a caught
    /// exception is never null.
    /// </summary>
    public static async Task<bool> CheckPermissions(List<BasePlatformPermission> permissionsRequired, string dialogMessageIfInactive = null)
    {
        try
        {
            List<BasePlatformPermission> permissionsNotGranted = new List<BasePlatformPermission>();
            // On Android with SDK level 33 or higher, StorageWrite items are removed in place from
            // the caller's own list, matched by exact type, so they are neither checked nor
            // requested. Going backwards keeps the indices still to be visited valid.
            if (LogicHelper.IsCurrentPlatformAndroid && DependencyService.Get<PlatformsHooks.IDeviceHook>().SdkInt() >= 33)
            {
                //avoid permission requirements on Android where StorageWrite does not work anymore
                for (int counterReverse = permissionsRequired.Count - 1; counterReverse >= 0; counterReverse--)
                {
                    if (permissionsRequired[counterReverse].GetType() == typeof(StorageWrite))
                    {
                        permissionsRequired.RemoveAt(counterReverse);
                    }
                }
            }

            foreach (BasePlatformPermission permissionItem in permissionsRequired)
            {
                if (await PermissionStatusOfPermission(permissionItem) != PermissionStatus.Granted)
                {
                    permissionsNotGranted.Add(permissionItem);
                }
            }

            if (permissionsNotGranted.Count > 0)
            {
                if (!string.IsNullOrEmpty(dialogMessageIfInactive))
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.ActionConfirm, dialogMessageIfInactive, GlobalResources.Ok);
                }

                // A permission of a type not matched below adds no result and is skipped without a
                // request.
                Dictionary<BasePlatformPermission, PermissionStatus> results = new Dictionary<BasePlatformPermission, PermissionStatus>();
                foreach (BasePlatformPermission permissionItem in permissionsNotGranted)
                {
                    if (permissionItem is CalendarWrite calWrite)
                    {
                        PermissionStatus status = await Permissions.RequestAsync<CalendarWrite>();
                        results.Add(permissionItem, status);
                    }
                    else if (permissionItem is CalendarRead calRead)
                    {
                        PermissionStatus status = await Permissions.RequestAsync<CalendarRead>();
                        results.Add(permissionItem, status);
                    }
                    else if (permissionItem is Camera calRead2)
                    {
                        PermissionStatus status = await Permissions.RequestAsync<Camera>();
                        results.Add(permissionItem, status);
                    }
                    else if (permissionItem is LocationWhenInUse locUse)
                    {
                        PermissionStatus status = await Permissions.RequestAsync<LocationWhenInUse>();
                        results.Add(permissionItem, status);
                    }
                    else if (permissionItem is LocationAlways locAlways)
                    {
                        PermissionStatus status = await Permissions.RequestAsync<LocationAlways>();
                        results.Add(permissionItem, status);
                    }
                    else if (permissionItem is StorageWrite storageWrite)
                    {
                        PermissionStatus status = await Permissions.RequestAsync<StorageWrite>();
                        results.Add(permissionItem, status);
                    }
                    else if (permissionItem is Microphone mic)
                    {
                        PermissionStatus status = await Permissions.RequestAsync<Microphone>();
                        results.Add(permissionItem, status);
                    }
                    else if (permissionItem is Speech speech)
                    {
                        PermissionStatus status = await Permissions.RequestAsync<Speech>();
                        results.Add(permissionItem, status);
                    }
                    else if (permissionItem is ContactsRead contactsRead)
                    {
                        PermissionStatus status = await Permissions.RequestAsync<ContactsRead>();
                        results.Add(permissionItem, status);
                    }
                }

                if (results.Count == 0)
                {
                    return false;
                }

                if (!results.Any(p => p.Value != PermissionStatus.Granted))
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
        catch (Exception ex)
        {
            return ex == null;
        }
    }

    public static async Task<bool> IsPermissionGranted(BasePlatformPermission permissionItem)
    {
        return await PermissionStatusOfPermission(permissionItem) == PermissionStatus.Granted;
    }

    /// <summary>
    /// Dispatches to the generic CheckStatusAsync for the matching type; a type that is not
    /// recognized reports Denied without asking the platform.
    /// </summary>
    public static async Task<PermissionStatus> PermissionStatusOfPermission(BasePlatformPermission permissionItem)
    {
        PermissionStatus result = PermissionStatus.Denied;
        if (permissionItem is CalendarWrite calWrite)
        {
            result = await Permissions.CheckStatusAsync<CalendarWrite>();
        }
        else if (permissionItem is CalendarRead calRead)
        {
            result = await Permissions.CheckStatusAsync<CalendarRead>();
        }
        else if (permissionItem is Camera calRead2)
        {
            result = await Permissions.CheckStatusAsync<Camera>();
        }
        else if (permissionItem is LocationWhenInUse locUse)
        {
            result = await Permissions.CheckStatusAsync<LocationWhenInUse>();
        }
        else if (permissionItem is LocationAlways locAlways)
        {
            result = await Permissions.CheckStatusAsync<LocationAlways>();
        }
        else if (permissionItem is StorageWrite storageWrite)
        {
            result = await Permissions.CheckStatusAsync<StorageWrite>();
        }
        else if (permissionItem is Microphone mic)
        {
            result = await Permissions.CheckStatusAsync<Microphone>();
        }
        else if (permissionItem is Speech speech)
        {
            result = await Permissions.CheckStatusAsync<Speech>();
        }
        else if (permissionItem is ContactsRead contactsRead)
        {
            result = await Permissions.CheckStatusAsync<ContactsRead>();
        }

        return result;
    }

    /// <summary>
    /// Returns the MD5 digest of the UTF-8 bytes as lowercase hex, always 32 characters (16 bytes
    /// at two digits each).
    /// </summary>
    public static string BuildMd5Hash(string textToHash)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] getBytes = UTF8Encoding.UTF8.GetBytes(textToHash);
            byte[] hashOfBytes = md5.ComputeHash(getBytes);
            StringBuilder stringBuilder = new StringBuilder();
            foreach (byte item in hashOfBytes)
            {
                stringBuilder.AppendFormat("{0:x2}", item);
            }
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// The UTF-8 bytes of key must come to 16, 24 or 32, otherwise setting Key throws and the
    /// method returns an empty string. Aes.Create defaults to CBC with PKCS7 padding, so the output
    /// fills whole 16-byte blocks: 5 bytes of text give 16 bytes, which is 24 Base64 characters.
    /// </summary>
    public static string EncryptSymmetrical(string text, string key)
    {
        try
        {
            // DecryptSymmetrical builds an identical IV in the same way, which it needs in order
            // to reverse this output.
            byte[] iv = new byte[16];
            byte[] encrypted;

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Encoding.UTF8.GetBytes(key);
                aesAlg.IV = iv;

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
                        {
                            streamWriter.Write(text);
                        }

                        // Read only after the writer's using block ends: disposing the
                        // StreamWriter disposes the CryptoStream, which then writes the final
                        // padded block. Reading any earlier would miss that block.
                        encrypted = memoryStream.ToArray();
                    }
                }
            }

            return Convert.ToBase64String(encrypted);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Any failure returns an empty string, such as bad Base64, a key of the wrong length, or
    /// padding that does not check out under a wrong key. That result looks the same as a decrypted
    /// empty text.
    /// </summary>
    public static string DecryptSymmetrical(string cipherText, string key)
    {
        try
        {
            byte[] iv = new byte[16];
            byte[] buffer = Convert.FromBase64String(cipherText);

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Encoding.UTF8.GetBytes(key);
                aesAlg.IV = iv;

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream memoryStream = new MemoryStream(buffer))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader streamReader = new StreamReader(cryptoStream))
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
    /// The AES key here is not encryptionKey itself: it is
    /// LogicState.CurrentDataContent.EncryptionKey decrypted with encryptionKey. If that inner
    /// decryption fails, the key is empty and the outer encryption returns an empty string.
    /// </summary>
    public static string GenerateSessionValue(SessionContainer session, string encryptionKey)
    {
        string sessionString = JsonConvert.SerializeObject(session);
        string testKey = DecryptSymmetrical(LogicState.CurrentDataContent.EncryptionKey, encryptionKey);
        return EncryptSymmetrical(sessionString, testKey);
    }

    /// <summary>
    /// Decrypts with the given key as it is, without the key step of GenerateSessionValue. A token
    /// from that method therefore opens with the decrypted content key, not with the key that was
    /// passed to it.
    /// </summary>
    public static string ExtractSessionValue(string sessionToken, string encryptionKey)
    {
        return DecryptSymmetrical(HttpUtility.UrlDecode(sessionToken), encryptionKey);
    }

    /// <summary>
    /// Returns null, not an empty string, for null or empty input.
    /// </summary>
    public static string Base64Encode(string textToEncode)
    {
        if (string.IsNullOrEmpty(textToEncode))
        {
            return null;
        }

        return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(textToEncode));
    }

    /// <summary>
    /// Builds a page that shows a PDF from within the app.
    /// </summary>
    public static Page BuildPDFPage(INavigation navigation, int elementId, string title, string url)
    {
        // The element exists only for this page, and it is passed on without a parent page.
        DataContentPageElement contentElement = new DataContentPageElement
        {
            Id = elementId,
            Title = UiHelper.FormatBarTitle(title),
            Type = (int)ElementType.File,
            Subtype = (int)ElementSubType.None,
            Url = url
        };

        Page pdfPage = Ui.Pages.PageManager.CreatePageElement(navigation, null, PageType.Pdf, contentElement);
        return pdfPage;
    }

    /// <summary>
    /// Acts only when sourceUrl contains the TELMERIX_ADD_FAVORITE marker, matched without regard
    /// to case. It stores a favorite for elementId and then pushes a favorites page if the content
    /// has one. Every exception is swallowed, so a failure shows no message.
    /// </summary>
    internal static async Task AddToFavorite(INavigation navigation, int elementId, string elementText, string sourceUrl)
    {
        try
        {
            //optional parameters: ?subtitle=Title1&sort=0001
            if (string.IsNullOrEmpty(sourceUrl) || !sourceUrl.ToUpperInvariant().Contains("TELMERIX_ADD_FAVORITE"))
            {
                return;
            }

            // Parameters come only from the text after the marker, starting after its first '?'
            // and split on '&'. For example, "…TELMERIX_ADD_FAVORITE?subtitle=My%20Item&sort=0001"
            // gives sort "0001" and subtitle "My Item".
            string affectedUrl = sourceUrl.Substring(sourceUrl.IndexOf("TELMERIX_ADD_FAVORITE", StringComparison.OrdinalIgnoreCase));
            string[]? urlParameters = null;
            if (affectedUrl.Contains('?'))
            {
                urlParameters = affectedUrl.Substring(affectedUrl.IndexOf('?') + 1).Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            }

            int idToAdd = elementId;
            string sort = string.Empty;
            // With no subtitle parameter, the element text becomes the subtitle, so the stored
            // entry is usually not the plain favorite that IsFavoriteAlreadyAdded checks for.
            string subTitle = elementText;

            if (urlParameters != null)
            {
                // Unlike the marker, parameter names are matched case-sensitively as prefixes. The
                // first match wins, and its value is URL-decoded.
                string? sortParam = urlParameters.Where(p => p.StartsWith("sort=")).FirstOrDefault();
                if (sortParam != null)
                {
                    sort = sortParam.Substring("sort=".Length);
                    sort = HttpUtility.UrlDecode(sort);
                }

                string? subTitleParam = urlParameters.Where(p => p.StartsWith("subtitle=")).FirstOrDefault();
                if (subTitleParam != null)
                {
                    subTitle = subTitleParam.Substring("subtitle=".Length);
                    subTitle = HttpUtility.UrlDecode(subTitle);
                }
            }

            FavoritesHandler.AddToFavorites(idToAdd, sort, subTitle);

            // Uses the first content page of type Favorites; without one, the favorite is stored
            // and nothing else happens.
            DataContentPage? favVirtualPage = LogicState.CurrentDataContent.Pages.FirstOrDefault(p => p.PageType == PageType.Favorites);
            if (favVirtualPage != null)
            {
                Page newPage = Ui.Pages.PageManager.CreatePageElement(navigation, favVirtualPage, PageType.Favorites, favVirtualPage?.Element, null);
                await navigation.PushAsync(newPage);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Every state other than None counts as access, including Unknown, Local and
    /// ConstrainedInternet.
    /// </summary>
    public static bool HasDeviceNetworkAccess()
    {
        if (Connectivity.NetworkAccess == NetworkAccess.None)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when some network access exists and an Ethernet or WiFi profile is active, so a wired
    /// connection also counts here.
    /// </summary>
    public static bool DeviceNetworkAccessOnWifi()
    {
        NetworkAccess current = Connectivity.NetworkAccess;
        return HasDeviceNetworkAccess() && (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.Ethernet)
                                            || Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi));
    }
}
