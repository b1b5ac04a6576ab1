/*
 * Handles sign-in, sign-out and session checks against the remote API, and also sends registration
 * and contact requests. Validate is the hub: it reads the stored token and the outage description,
 * then either shows Login inside a CustomMasterDetailPage or marks the user authenticated and goes
 * on to the splash or a customer-detail reload. Authenticate posts the password grant through
 * AuthenticateUser, stores the token and loads customer details and the default schedule into
 * UserContext. LogOut and LogOutDueToOutage clear the user context and headers, then call
 * Validate(true). GetCustomerDetails runs off the UI thread and queues its outcome to the main
 * thread, where a rejected token is removed before Validate runs again.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using MobileApp.Shared.Services;
using MobileApp.Shared.ViewModels;
using MobileApp.Shared.Views;
using CYVETO.Api.ApiClient;
using CYVETO.Api.ApiClient.Extensions;
using CYVETO.Api.PublicInterface.Exceptions;
using CYVETO.Api.PublicInterface.Models;
using CYVETO.Api.PublicInterface.Models.Enums;
using Xamarin.Essentials;
using Xamarin.Forms;
using MasterDetailPage = Xamarin.Forms.MasterDetailPage;

namespace MobileApp.Shared.Controllers
{
    public static class AuthenticationController
    {
        /// <summary>
        /// Picks the page to show from the stored token and the outage state; isStartup chooses
        /// between showing AuthenticateSplash and reloading customer details when the token is
        /// still good.
        /// </summary>
        public static async Task Validate(bool isStartup)
        {
            TokenResponse token = null;
            try
            {
                // A failure to read the stored token is only reported to crash tracking, so token
                // stays null and the login branch below is taken.
                token = await SessionContext.Current.GetApiTokenResponse();
            }
            catch(Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            var _ServiceOutageService = DependencyService.Get<IServiceOutageService>();
            var OutagesContext = _ServiceOutageService.GetAutoManualOutageDescription();
            // Any one of these sends the user to login: no token, no expiry, an expiry before now,
            // or an outage description other than the empty string (null counts too). Example: a
            // token expiring at 09:00 that is checked at 09:05 fails the test.
            if (token == null || token.ExpiryDate == null || token.ExpiryDate.Value < DateTime.Now || OutagesContext != "")
            {
                bool isLoginPage = IsLogonPage();
                // The login page is built only when there is no main page or Login isn't already
                // showing, so repeated calls don't rebuild a login page that is on screen.
                if ((Application.Current.MainPage == null) || (isLoginPage == false))
                {
                    var mdp = new CustomMasterDetailPage
                    {
                        Master = new MasterMenu { Title = "Menu" },
                        Detail = new NavigationPage(new Login())
                    };
                    Application.Current.MainPage = mdp;
                }
            }
            else
            {
                // The token is still valid, so the user is marked signed in and the access token
                // is cached for API calls before any page is shown.
                UserContext.Current.IsAuthenticated = true;
                SessionContext.Current.ApiAccessToken = token.AccessToken;
                if (isStartup)
                {
                    // At first launch there is no page to push onto, so the splash becomes the
                    // main page; otherwise it is pushed modally over the current page.
                    if (Application.Current.MainPage == null)
                    {
                        Application.Current.MainPage = new AuthenticateSplash();
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PushModalAsync(new AuthenticateSplash());
                    }
                }
                else
                {
                    try
                    {
                        // Runs GetCustomerDetails on a thread-pool thread; that method queues its
                        // own UI work back to the main thread and returns false from its own
                        // catches, so these alerts only see exceptions that get past its handlers.
                        await Task.Run(() => GetCustomerDetails());
                    }
                    catch (ApiHttpErrorException httpEx)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", $"Token invalid: {httpEx.GetBaseException().Message}", "OK");
                    }
                    catch (Exception ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", $"Cannot access the API: {ex.GetBaseException().Message}", "OK");
                    }
                }
            }
        }

        /// <summary>
        /// Gets an app-level token with the client-credentials grant and keeps only its access
        /// token in the session; request failures pass to the caller.
        /// </summary>
        public static async Task AuthenticateClient()
        {
            var response = await AuthenticateClientInternal();
            SessionContext.Current.ApiAccessToken = response.AccessToken;
        }

        /// <summary>
        /// True only when the main page is a MasterDetailPage whose Detail is a NavigationPage
        /// currently showing Login; any other layout, or no main page, gives false.
        /// </summary>
        private static bool IsLogonPage()
        {
            if (Application.Current.MainPage != null)
            {
                if(Application.Current.MainPage is MasterDetailPage)
                {
                    if (((MasterDetailPage)Application.Current.MainPage).Detail is NavigationPage)
                    {
                        if (((NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail).CurrentPage is Login)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Posts a client-credentials token request built from the id and secret in Settings.Api.
        /// </summary>
        private static async Task<TokenResponse> AuthenticateClientInternal()
        {
            var client = CommonHelper.GetApiClient();

            client.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");

            var nvc = new Dictionary<string, string>
            {
                { "grant_type", "client_credentials" },
                { "client_id", Settings.Api.ClientId },
                { "client_secret", Settings.Api.ClientSecret }
            };

            // FormUrlEncodedContent percent-encodes the pairs and joins them as name=value
            // separated by '&'; .Result blocks until that string is ready.
            var content = new FormUrlEncodedContent(nvc).ReadAsStringAsync().Result;

            try
            {
                var response = await client.Post<TokenResponse>("api/v1/Auth/Token", content);

                return response;
            }
            catch (Exception ex)
            {
                // Rethrows the innermost exception so callers see the underlying error rather than
                // a wrapper.
                throw ex.GetBaseException();
            }
        }

        /// <summary>
        /// Sends the registration form with OverrideWarnings set; any failure of the post reaches
        /// the caller.
        /// </summary>
        public static async Task Register(RegisterViewModel model)
        {
            var client = CommonHelper.GetApiClient();
            var request = new RegisterAccountRequest
            {
                Username = model.CustomerReference,
                Surname = model.Surname,
                Postcode = model.Postcode,
                Email = model.EmailAddress,
                PhoneNumber = model.PhoneNumber,
                PaperlessBilling = model.NoMorePaperBills,
                Password = model.Password,
                OverrideWarnings = true
            };

            await client.Post("/api/v1/Auth/Register", request);
        }

        /// <summary>
        /// Posts the guest contact form; the model's Name goes into LastName, and the company comes
        /// from Settings rather than from the user.
        /// </summary>
        public static async Task ContactUs(ContactUsViewModel Model)
        {
            try
            {
                var client = CommonHelper.GetApiClient();
                var request = new ContactUsRequest
                {
                    Company = Settings.CompanyNameForApi,
                    TellUsAbout = Model.TellUsAbout,
                    LastName = Model.Name,
                    EmailAddress = Model.EmailAddress,
                    TelephoneNumber = Model.TelephoneNumber,
                    Enquiry = Model.Enquiry,
                    CustomerReferenceNumber = Model.CustomerReferenceNumber,
                    StreetAndNumber = Model.StreetAndNumber,
                    PostCode = Model.PostCode,
                };

                await client.Post("/api/v1/Info/ContactUs", request);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the same endpoint as ContactUs, but the signed-in form also sends Title and
        /// FirstName.
        /// </summary>
        public static async Task ContactUsLoggedIn(ContactUsLoggedInViewModel Model)
        {
            try
            {
                var client = CommonHelper.GetApiClient();
                var request = new ContactUsRequest
                {
                    Company = Settings.CompanyNameForApi,
                    TellUsAbout = Model.TellUsAbout,
                    Title = Model.Title,
                    FirstName = Model.FirstName,
                    LastName = Model.LastName,
                    EmailAddress = Model.EmailAddress,
                    TelephoneNumber = Model.TelephoneNumber,
                    Enquiry = Model.Enquiry,
                    CustomerReferenceNumber = Model.CustomerReferenceNumber,
                    StreetAndNumber = Model.StreetAndNumber,
                    PostCode = Model.PostCode,
                };

                await client.Post("/api/v1/Info/ContactUs", request);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Signs the user in and reports the result through the model: ShowLoginError and
        /// LoginErrorMsg on failure, IsValid on success. A customer-detail failure after a good
        /// sign-in is rethrown.
        /// </summary>
        public static async Task Authenticate(LoginViewModel model)
        {
            TokenResponse response = null;
            bool success = false;

            try
            {
                if (!Settings.Common.UseDummyData)
                {
                    // AuthenticateUser blocks on the HTTP call, so it runs on a background thread.
                    response = await Task.Run(() => AuthenticateUser(model.Username, model.Password));
                }
                else
                {
                    // With dummy data, a fake token valid for one month is made; its null
                    // AccessToken makes the storage step below skip it.
                    response = new TokenResponse
                    {
                        AccessToken = null,
                        Expires = DateTime.Now.AddMonths(1).ToString(),
                        Issued = DateTime.Now.ToString()
                    };
                }

                model.ShowLoginError = false;

                // success is set only after the token step finishes without throwing, so no catch
                // branch reaches the follow-up below.
                success = true;
                model.IsValid = true;
            }
            catch (HttpRequestException requestEx)
            {
                // This branch matches "password incorrect", while the general Exception branch
                // below matches "password is incorrect". Other HttpRequestExceptions show a
                // general error.
                if (requestEx.GetResponseContent().Contains("password incorrect"))
                {
                    model.ShowLoginError = true;
                    model.LoginErrorMsg = "Invalid username or password";
                }
                else
                {
                    model.ShowLoginError = true;
                    model.LoginErrorMsg = "Something went wrong";
                }
            }
            catch (ApiHttpErrorException apiEx)
            {
                model.ShowLoginError = true;
                // Prefers the API's error message and falls back to its error-code text; both can
                // be null, which leaves LoginErrorMsg null.
                model.LoginErrorMsg = apiEx.ApiHttpError?.ErrorMessage ?? apiEx.ApiHttpError?.GetErrorCode()?.ToString();
            }
            catch (Exception ex)
            {
                HttpRequestException httpRequestEx = null;

                // An exception caught here may wrap an HttpRequestException, so the innermost
                // exception is checked for the password text.
                if (ex.GetBaseException() is HttpRequestException)
                {
                    httpRequestEx = (HttpRequestException)ex.GetBaseException();
                }

                model.ShowLoginError = true;

                if (httpRequestEx != null && httpRequestEx.GetResponseContent().Contains("password is incorrect"))
                {
                    model.LoginErrorMsg = "Invalid username or password";
                }
                else if (ex is NoConnectivityException)
                {
                    model.LoginErrorMsg = "Ooops, no internet connection";
                }
                else
                {
                    model.LoginErrorMsg = "Something went wrong";
                }
            }

            if (success)
            {
                // Only a real token is saved; a storage failure is logged but does not undo the
                // sign-in.
                if (response.AccessToken != null)
                {
                    try
                    {
                        await SessionContext.Current.StoreApiTokenResponse(response);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Logger.Error(ex, "storage of token to secure storage failed");
                    }
                }

                CustomerDetails details = null;

                try
                {
                    // When there is a username, customer details and the default schedule id are
                    // loaded into UserContext before the caller continues.
                    if (model.Username != null)
                    {
                        details = await UserController.GetCustomerDetails();
                        long activeSchedule = (long)ScheduleController.GetDefaultSchedule(details);  //gets the default/active/latest schedule
                        UserContext.Current.SetCustomerDetails(details, activeSchedule);
                    }
                }
                catch (Exception ex)
                {
                    // Marks the model invalid, records which step failed, and rethrows so the
                    // caller also sees the failure.
                    model.IsValid = false;
                    model.LoginError = "fetching your customer details";
                    LogHelper.Logger.Warn("Failed to fetch customer details - see API log", model.Username);
                    throw;
                }
            }
        }

        /// <summary>
        /// Unlike LogOut, this neither revokes nor clears the token, so once Validate(true) sees no
        /// outage and a valid token it goes straight to the splash.
        /// </summary>
        public static async void LogOutDueToOutage()
        {
            // The whole body sits in a try because an exception leaving an async void method can't
            // be awaited or caught by any caller.
            try
            {
                LogHelper.Logger?.Info("Log out - outage identified");
                //not destroy token here.

                //always clear the customer ref.
                UserContext.Current.CustomerReference = null;
                UserContext.Current.SetCustomerDetails(null, 0);
                CommonHelper.RefreshHeaders();

                await Validate(true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Full sign-out: asks the server to revoke the token, clears it locally, clears the user
        /// context and headers, then lets Validate(true) pick the page.
        /// </summary>
        public static async void LogOut()
        {
            try
            {
                LogHelper.Logger?.Info("Log out");

                // The revoke request is fire-and-forget on another thread. The token is read
                // before the task starts, so clearing it on the next line does not affect it.
                RevokeToken();

                SessionContext.Current.ClearApiAccessToken();

                UserContext.Current.CustomerReference = null;
                UserContext.Current.SetCustomerDetails(null, 0);
                CommonHelper.RefreshHeaders();

                await Validate(true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts the revoke call without awaiting it, so its result and any failure are not
        /// observed here.
        /// </summary>
        private static void RevokeToken()
        {
            var client = CommonHelper.GetApiClient();
            var accessToken = SessionContext.Current.ApiAccessToken;
            Task.Run(() => client.Post($"api/v1/Auth/RevokeToken?accessToken={accessToken}"));
        }

        /// <summary>
        /// Builds the same form as AuthenticateClientInternal plus the username and password, waits
        /// for the token response, and rethrows the innermost exception on failure.
        /// </summary>
        private static TokenResponse AuthenticateUser(string username, string password)
        {
            var client = CommonHelper.GetApiClient();

            client.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");

            var nvc = new Dictionary<string, string>
            {
                {"grant_type", "password"},
                {"client_id", Settings.Api.ClientId},
                {"client_secret", Settings.Api.ClientSecret},
                {"username", username},
                {"password", password}
            };

            var content = new FormUrlEncodedContent(nvc).ReadAsStringAsync().Result;

            try
            {
                var response = client.Post<TokenResponse>("api/v1/Auth/Token", content).GetAwaiter().GetResult();

                return response;
            }
            catch (Exception ex)
            {
                throw ex.GetBaseException();
            }
        }


        /// <summary>
        /// Loads customer details and returns whether that worked; the follow-up is queued to the
        /// main thread, so it runs after this method has returned.
        /// </summary>
        public static async Task<bool> GetCustomerDetails()
        {
            CustomerDetails details = null;

            try
            {
                details = await UserController.GetCustomerDetails();
            }
            catch (ApiHttpErrorException apiEx)
            {
                // Only an API error whose detail contains "Token is invalid" gets the stored token
                // removed; other API errors only revalidate.
                LogHelper.Logger?.Warn("GetCustomerDetails failed: " + apiEx.Message);
                        // Token invalid, force a walk through validate
                    Device.BeginInvokeOnMainThread(
                        () => DetailsNotFetched(apiEx.ApiHttpError?.ErrorDetail != null && apiEx.ApiHttpError.ErrorDetail.Contains("Token is invalid"))
                    );

                return false;
            }
            catch (Exception ex)
            {
                LogHelper.Logger?.Warn("GetCustomerDetails failed: " + ex.Message);
                Device.BeginInvokeOnMainThread(() => DetailsNotFetched(false));
                return false;
            }

            // A call that succeeds but returns no data is handled as a failure.
            if (details == null)
            {
                LogHelper.Logger?.Warn("CustomerDetails from Rapid were null");

                Device.BeginInvokeOnMainThread(() => DetailsNotFetched(false));

                return false;
            }

            Device.BeginInvokeOnMainThread(() => DetailsFetched(details));

            return true;
        }

        private static void DetailsFetched(CustomerDetails details)
        {

            // GetDefaultSchedule returns 0 when nothing was stored before this call (it stores the
            // newest id then), so 0 falls back to the details' ActiveSchedule.
            var scheduleId = ScheduleController.GetDefaultSchedule(details).Value;

            if (scheduleId == 0)
            {
                scheduleId = details.ActiveSchedule.Id;
            }

            UserContext.Current.SetCustomerDetails(details, scheduleId);
        }

        /// <summary>
        /// Runs on the main thread; for a rejected token it deletes the "oauth_token" entry from
        /// SecureStorage before Validate(true) chooses the page.
        /// </summary>
        private static async void DetailsNotFetched(bool isTokenInvalid)
        {
            if (isTokenInvalid)
            {
                SecureStorage.Remove("oauth_token");
            }

            await Validate(true);
        }

    }

}
