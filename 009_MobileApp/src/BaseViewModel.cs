/*
 * Shared base for the app's view models. It holds bindable state that raises change notifications:
 * the busy flag, the titles, the icon, the indicator message and the layout direction. It also
 * wraps mobile API calls for version checks, lookups, error logging, invoice download and
 * push-token setup. Each helper builds a string dictionary of parameters, passes it with a
 * Begin/End method pair to an App call helper, and casts the returned object to the expected
 * model. Server errors are shown as error toasts.
 */
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using MobileApp.Resx;
using Plugin.DeviceInfo;
using Plugin.Permissions.Abstractions;
using Plugin.Toasts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace MobileApp
{
    public class BaseViewModel : BaseNotify
    {
        private string _title = string.Empty;
        private string _subTitle = string.Empty;
        bool _isBusy;

        public const string IsBusyPropertyName = "IsBusy";
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }

            set
            {
                // IsNotBusy has no field of its own, so it is raised here as well to keep bindings
                // to the inverse property in step.
                this.SetPropertyChanged(ref _isBusy, value, IsBusyPropertyName);
                SetPropertyChanged("IsNotBusy");
            }
        }

        public bool IsNotBusy { get { return !IsBusy; } }

        public const string TitlePropertyName = "Title";
        public string Title
        {
            get { return _title; }

            set { this.SetPropertyChanged(ref _title, value, TitlePropertyName); }
        }

        public const string SubtitlePropertyName = "Subtitle";
        public string Subtitle
        {
            get { return _subTitle; }

            set { this.SetPropertyChanged(ref _subTitle, value, SubtitlePropertyName); }
        }
        string _icon;
        public const string IconPropertyName = "Icon";
        public string Icon
        {
            get { return _icon; }

            set { this.SetPropertyChanged(ref _icon, value, IconPropertyName); }
        }

        string _indicatorMsg;
        public const string IndicatorMsgPropertyName = "IndicatorMsg";

        public string IndicatorMsg
        {
            get { return _indicatorMsg; }

            set { this.SetPropertyChanged(ref _indicatorMsg, value, IndicatorMsgPropertyName); }
        }
       
        string _layoutDirection;
        public const string LayoutDirectionPropertyName = "LayoutDirection";

        public string LayoutDirection
        {
            get { return _layoutDirection; }

            set { this.SetPropertyChanged(ref _layoutDirection, value, LayoutDirectionPropertyName); }
        }
        public BaseViewModel()
        {
            // This is a substring match, so any code containing "ar" (such as "ar-SA") gives RTL
            // and every other code gives LTR.
            if (Settings.CustomLanguageCode.Contains("ar"))
            {
                LayoutDirection = "RTL";
            }
            else
            {
                LayoutDirection = "LTR";
            }
            // Each construction resolves ICredentialsService again and overwrites the shared
            // App.StoreService.
            App.StoreService = DependencyService.Get<ICredentialsService>();
        }

        /// <summary>
        /// Builds a centred walkthrough GIF view, sized 250 on tablets and 175 on other idioms,
        /// with its image taken from LoadImageFromUrl.
        /// </summary>
        public GifImageViewControl LoadWalkthroughGIFs(string imageName, bool isVisible)
        {
            GifImageViewControl footerImage = new GifImageViewControl
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = Device.Idiom == TargetIdiom.Tablet ? 250 : 175,
                WidthRequest = Device.Idiom == TargetIdiom.Tablet ? 250 : 175,
                Source = LoadImageFromUrl(imageName),
                IsVisible = isVisible
            };
            return footerImage;
        }
        /// <summary>
        /// The Uri is WebImagesUrl + platform name + "/" + imageName, for example base +
        /// "Android/step1.gif", cached for seven days. If no base URL is configured, or building
        /// the Uri throws, an empty source with no Uri is returned.
        /// </summary>
        public UriImageSource LoadImageFromUrl(string imageName)
        {
            UriImageSource file = new UriImageSource();
            try
            {
                Uri imageUri = null;
                if (!string.IsNullOrEmpty(App.MobileConfiguration.Unauthenticated?.WebImagesUrl))
                {
                    
                    imageUri = new Uri(App.MobileConfiguration.Unauthenticated.WebImagesUrl + Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform.ToString() + "/" + imageName);
                    file = new UriImageSource
                    {
                        Uri = imageUri,
                        CachingEnabled = true,
                        CacheValidity = new TimeSpan(7, 0, 0, 0)
                    };
                }
            }
            catch (Exception ex)
            {
                Utils.LogError(ex, this.GetType().Name, "Error in LoadImageFromUrl ");
            }
            finally
            {
                // This clears IsBusy on every exit, so calling the method ends any busy state the
                // caller had set.
                IsBusy = false;
            }
            return file;
        }
        /// <summary>
        /// Sends the stored device reference and the platform-reported app version. The as cast
        /// yields null if the API returns anything other than a BaseModel.
        /// </summary>
        public async Task<BaseModel> CheckAppVersion()
        {
            return (await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginCheckMobileAppVersion, App.MobileApi.EndCheckMobileAppVersion,
                new Dictionary<string, string>
                {
                    {"DeviceID", Settings.DeviceReference },
                    {"AppVersion",  DependencyService.Get<IInfoService>().AppVersion}
                })) as BaseModel;
        }

        /// <summary>
        /// The unauthenticated call is not awaited, so this method returns before the log request
        /// completes and its result is discarded. PartyCode is empty when no user is signed in.
        /// </summary>
        public void LogErrorInSQL(string currentPage, string logText)
        {
            string partyCode = string.Empty;
            if (App.CurrentUser != null)
            {
                partyCode = App.CurrentUser.PartyCode;
            }
            Dictionary<string, string> param = new Dictionary<string, string>
            {
                {"LogText", Constants.AppName + ":" +currentPage + " - "+logText },
                {"LogDetails" ,  Utils.GetDeviceInfo() ?? ""},
                {"PartyCode",  partyCode ??""},
                {"Module" ,"Mobile App" }
            };
            App.CallMobileApiUnauthenticatedAsync(App.MobileApi.BeginLogError, App.MobileApi.EndLogError, param);
        }

        /// <summary>
        /// Works like the other overload but appends the exception's stack trace, inner exception
        /// and source to LogText. A null ex leaves only a trailing " -".
        /// </summary>
        public void LogErrorInSQL(string currentPage, string logText, Exception ex)
        {
            string partyCode = string.Empty;
            if (App.CurrentUser != null)
            {
                partyCode = App.CurrentUser.PartyCode;
            }
            string localInnerException = "";
            if (ex != null)
            {
                localInnerException = ex.StackTrace.ToString() + " : " + ex.InnerException?.ToString() +" :"+ex.Source;
            }
            Dictionary<string, string> param = new Dictionary<string, string>
            {
                {"LogText", Constants.AppName + ":" +currentPage + " - "+logText +" -"+ localInnerException },
                {"LogDetails" ,  Utils.GetDeviceInfo() ?? ""},
                {"PartyCode",  partyCode ??""},
                {"Module" ,"Mobile App" }
            };
            App.CallMobileApiUnauthenticatedAsync(App.MobileApi.BeginLogError, App.MobileApi.EndLogError, param);
        }

        /// <summary>
        /// Returns copies of the server's items for lookupCode along with the chosen item. A
        /// non-empty defaultItemText adds a blank-coded placeholder first and selects it. A
        /// matching selectedItemValue, or otherwise defaultSelected true on the first server item,
        /// overrides that choice. Example: placeholder "Choose", items A and B, selectedItemValue
        /// "B" gives [Choose, A, B] with B selected.
        /// </summary>
        public async Task<Tuple<List<LookupListItem>, LookupListItem>> GetLookupValues(string lookupCode, string defaultItemText = null,
            LookupListItem selected = null, string selectedItemValue = null, bool? defaultSelected = null)
        {
            Dictionary<string, string> lookupValuesParam = new Dictionary<string, string>
                {
                    {"LookupCode", lookupCode }
                };

            var result = await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginGetLookupDetails, App.MobileApi.EndGetLookupDetails, lookupValuesParam) as Lookup;
            List<LookupListItem> lookupListItems = new List<LookupListItem>();

            var firstItem = true;

            if (!string.IsNullOrEmpty(defaultItemText))
            {
                LookupListItem defaultItem = new LookupListItem
                {
                    Code = string.Empty,
                    Display = defaultItemText
                };
                selected = defaultItem;
                lookupListItems.Add(defaultItem);
            }

            // A null response gives no server items, leaving only the placeholder if one was
            // added.
            foreach (LookupListItem item in result?.lookupItemValues ?? Enumerable.Empty<LookupListItem>())
            {
                LookupListItem lookupListItem = AddLookupListItem(item);

                // A later match overrides an earlier choice, and a null selectedItemValue matches
                // items whose Code is null.
                if (lookupListItem.Code == selectedItemValue)
                    selected = lookupListItem;

                else
                    if (defaultSelected == true && firstItem)
                    selected = lookupListItem;

                lookupListItems.Add(lookupListItem);
                firstItem = false;
            }

            return Tuple.Create(lookupListItems, selected);
        }

        /// <summary>
        /// Copies only Code and Display, so the returned list does not share the server's objects.
        /// </summary>
        public LookupListItem AddLookupListItem(LookupListItem item)
        {
            return new LookupListItem { Code = item.Code, Display = item.Display };
        }

        /// <summary>
        /// Opens a locally saved invoice file if one exists, and otherwise downloads and saves it.
        /// Nothing happens when storage permission is not granted.
        /// </summary>
        public async Task GetSaveInvoice(long invoiceId)
        {
            if (await Utils.CheckPermissions(Permission.Storage) == PermissionStatus.Granted)
            {
                // File names follow "<invoiceId> - <MMM yyyy>.<ext>" using the current month, so a
                // file saved in another month is not matched and the invoice is downloaded again.
                // PDF is checked before Excel.
                var isPdfInvFile = DependencyService.Get<IFile>().CheckFileAsync(invoiceId.ToString() + " - " + DateTime.Now.ToString("MMM yyyy") + ".pdf");
                var isExcelInvFile = DependencyService.Get<IFile>().CheckFileAsync(invoiceId.ToString() + " - " + DateTime.Now.ToString("MMM yyyy") + ".xlsx");
                if (isPdfInvFile)
                {
                    DependencyService.Get<IFile>().OpenFileAsync(invoiceId.ToString() + " - " + DateTime.Now.ToString("MMM yyyy") + ".pdf");
                }
                else if (isExcelInvFile)
                {
                    DependencyService.Get<IFile>().OpenFileAsync(invoiceId.ToString() + " - " + DateTime.Now.ToString("MMM yyyy") + ".xlsx");
                }
                else
                {
                    Dictionary<string, string> param = new Dictionary<string, string>
                    {
                        {"InvoiceID", invoiceId.ToString() }
                    };
                    var invoice = await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginGetCustInvoiceDB, App.MobileApi.EndGetCustInvoiceDB, param) as Invoice;

                    if (invoice?.DocSize > 0)
                    {
                        if (invoice.ResultCode != "ERROR" && invoice.DocType != null)
                        {
                            string extension;
                            // The extension is the part after '/' in the lower-cased DocType:
                            // "application/pdf" gives ".pdf", "application/octet-stream" falls
                            // back to ".pdf", and a value without '/' such as "xlsx" becomes
                            // ".xlsx".
                            var input = invoice.DocType.ToLower();
                            string[] list = input.Split('/');
                            if (list.Length > 1)
                            {
                                extension = list[1] != "octet-stream" ? "." + list[1] : ".pdf";
                            }
                            else
                            {
                                extension = "." + input;
                            }

                            System.IO.MemoryStream streamObj = new System.IO.MemoryStream(invoice.DocData);
                            // The file is saved under the same name pattern the checks above look
                            // for, with the raw DocType passed as the content type.
                            DependencyService.Get<IFile>().SaveFileAsync(invoiceId.ToString() + " - " + DateTime.Now.ToString("MMM yyyy") + extension, invoice.DocType, streamObj);
                        }
                        else
                        {
                            Utils.ShowToast(ToastNotificationType.Error, invoice.ResultMessage, Constants.ToastTimeSpan, AppResources.ErrorText);
                        }
                    }
                    else
                    {
                        Utils.ShowToast(ToastNotificationType.Error, AppResources.InvoiceNotFoundText, Constants.ToastTimeSpan, AppResources.ErrorText);
                    }
                }
            }
        }

        /// <summary>
        /// Being async void, this method cannot be awaited by callers. It runs when no token is
        /// passed or the token differs from the stored one. The stored token is updated before the
        /// call, so it changes even if the server reports an error.
        /// </summary>
        public async void SetupDeviceNotification(NotificationAction action, string currentToken = null)
        {
            if (string.IsNullOrEmpty(currentToken) || currentToken != Settings.DeviceToken.ToString())
            {
                Settings.DeviceToken = currentToken;
                Dictionary<string, string> param = new Dictionary<string, string>
                    {
                        {"DeviceToken", Settings.DeviceToken },
                        {"DeviceRef", CrossDeviceInfo.Current.Id },
                        {"Action" , action.ToString()}
                    };
                var result = await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginSetupDeviceNotification, App.MobileApi.EndSetupDeviceNotification, param) as BaseModel;

                // A toast is shown only for a result code equal to "ERROR" in any case; a null
                // result is silent.
                if (result?.ResultCode?.ToUpper() == "ERROR")
                {
                    Utils.ShowToast(ToastNotificationType.Error, result.ResultMessage, Constants.ToastTimeSpan, AppResources.ErrorText);
                }
            }
        }
    }
}
