// Port of the MAUI generation's Logic/Services/WelvaVanClient.cs for the Xamarin.Forms generation (Logic.Service).
// The original is not built here: it imports MobileApp.Ui.Helpers, and that namespace in this assembly would
// hide the MobileApp.Helpers that the pages in MobileApp.Ui.* name as Helpers.Settings, Helpers.TelmerixHelper.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using WelvaVan.DataObjects.Account;
using WelvaVan.DataObjects.Mail;

using MobileApp.Ui.Helper;
using WelvaVan.DataObjects;

using Newtonsoft.Json;

namespace MobileApp.Logic.Service
{
    /// <summary>
    /// Each call posts its request as JSON to a path below the custom API link and gives back the
    /// server's response, or a response whose Errors holds one entry built from any exception. Use
    /// it in a using block, as LogicHelper.LogoutUser and DeleteAccount do; they also check
    /// IsApiLinkValid before calling.
    /// </summary>
    internal class WelvaVanClient : IDisposable
    {
        /// <summary>
        /// Null when the API link was empty at construction, and again after Dispose. A call made
        /// then throws NullReferenceException inside its try and comes back as an error response
        /// carrying that exception's message.
        /// </summary>
        private HttpClient client;
        /// <summary>
        /// Kept only to prefix the logged paths and to hand back to DisposeDefaultHttpClient, which
        /// ignores it.
        /// </summary>
        private readonly string baseCustomApiLink;

        /// <summary>
        /// Set once, in the constructor. It is true exactly when the client was made, so callers
        /// test it instead of relying on the error response a null client would produce.
        /// </summary>
        public bool IsApiLinkValid { get; private set; }

        public WelvaVanClient()
        {
            // The link depends on the language used for API calls, so a client made before a
            // language change keeps the old link for its whole life.
            this.baseCustomApiLink = LogicConstants.BaseCustomApiUri(UiHelper.LanguageForApiCall);

            if (!string.IsNullOrEmpty(this.baseCustomApiLink))
            {
                this.IsApiLinkValid = true;

                // The client shares LogicHelper's pooled handler, gets the default call timeout,
                // and takes this link as its BaseAddress. By URI rules a relative path such as
                // "account/login" replaces the last segment of a base that does not end in a
                // slash, so the link needs a trailing slash to keep all of its path.
                this.client = LogicHelper.DefaultHttpClient(this.baseCustomApiLink);
            }
        }

        /// <summary>
        /// Only this client is released; the shared handler and its open connections stay for the
        /// next WelvaVanClient. Calling it twice, or on a client that was never made, is harmless
        /// because DisposeDefaultHttpClient disposes with a null check.
        /// </summary>
        public void Dispose()
        {
            LogicHelper.DisposeDefaultHttpClient(this.client, this.baseCustomApiLink);
            this.client = null;
        }

        #region Account

        public async Task<RegisterResponse> Register(RegisterRequest registerRequest)
        {
            // The request is serialized with Newtonsoft defaults and sent as a UTF-8
            // application/json body. Register and Login leave this JSON out of their log lines,
            // while the other calls log it.
            string jsonValue = JsonConvert.SerializeObject(registerRequest);
            StringContent content = new StringContent(jsonValue, Encoding.UTF8, "application/json");

            try
            {
                Logger.LogDebug("Call " + this.baseCustomApiLink + CustomApiEndpoint.AccountRegister);

                // A network failure or the timeout throws here, and the catch below turns it into
                // an error response, so this method never throws to its caller.
                HttpResponseMessage responseMessage = await this.client.PostAsync(CustomApiEndpoint.AccountRegister, content);

                if (responseMessage.IsSuccessStatusCode)
                {
                    // Reached only for a 2xx status; the body is then read whole as text before it
                    // is deserialized.
                    string responseJson = await responseMessage.Content.ReadAsStringAsync();

                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountRegister + " -> " + responseJson);

                    // Malformed JSON throws inside the try and becomes an error response. A body
                    // of literal null deserializes to null, so a caller can still receive null
                    // here.
                    return JsonConvert.DeserializeObject<RegisterResponse>(responseJson);
                }
                else
                {
                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountRegister + " -> " + false);

                    // The throw is caught at once by this method's own catch, so a failing status
                    // reaches the caller as an error whose Message is the status reason phrase.
                    throw new Exception(responseMessage.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                // The error response holds a one-entry Errors list with code -1 and the exception
                // message. Callers detect failure with Errors?.Count > 0;
                // LogicHelper.DeleteAccount joins these messages with newlines and shows them in
                // an alert.
                return new()
                {
                    Errors = new()
                    {
                        new()
                        {
                            Code = -1,
                            Message = e.Message,
                        },
                    },
                };
            }
        }

        /// <summary>
        /// Same path as Register, against the login endpoint: post the JSON, deserialize on
        /// success, and turn any failure into a single -1 error.
        /// </summary>
        public async Task<LoginResponse> Login(LoginRequest loginRequest)
        {
            string jsonValue = JsonConvert.SerializeObject(loginRequest);
            StringContent content = new StringContent(jsonValue, Encoding.UTF8, "application/json");

            try
            {
                Logger.LogDebug("Call " + this.baseCustomApiLink + CustomApiEndpoint.AccountLogin);

                HttpResponseMessage responseMessage = await this.client.PostAsync(CustomApiEndpoint.AccountLogin, content);

                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseJson = await responseMessage.Content.ReadAsStringAsync();

                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountLogin + " -> " + responseJson);

                    return JsonConvert.DeserializeObject<LoginResponse>(responseJson);
                }
                else
                {
                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountLogin + " -> " + false);

                    throw new Exception(responseMessage.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return new()
                {
                    Errors = new()
                    {
                        new()
                        {
                            Code = -1,
                            Message = e.Message,
                        },
                    },
                };
            }
        }

        /// <summary>
        /// LogicHelper.LogoutUser awaits this call but never reads the result, so the local session
        /// ends whether or not the server accepted the logout.
        /// </summary>
        public async Task<LogoutResponse> Logout(LogoutRequest logoutRequest)
        {
            string jsonValue = JsonConvert.SerializeObject(logoutRequest);
            StringContent content = new StringContent(jsonValue, Encoding.UTF8, "application/json");

            try
            {
                // From here on, the request JSON is written to the debug log along with the
                // address.
                Logger.LogDebug("Call " + this.baseCustomApiLink + CustomApiEndpoint.AccountLogout + " [" + jsonValue + "]");

                HttpResponseMessage responseMessage = await this.client.PostAsync(CustomApiEndpoint.AccountLogout, content);

                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseJson = await responseMessage.Content.ReadAsStringAsync();

                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountLogout + " -> " + responseJson);

                    return JsonConvert.DeserializeObject<LogoutResponse>(responseJson);
                }
                else
                {
                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountLogout + " -> " + false);

                    throw new Exception(responseMessage.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return new()
                {
                    Errors = new()
                    {
                        new()
                        {
                            Code = -1,
                            Message = e.Message,
                        },
                    },
                };
            }
        }

        /// <summary>
        /// LogicHelper.DeleteAccount keeps the account when this returns null or any error, and
        /// ends the session only when Errors is empty or absent.
        /// </summary>
        public async Task<DeleteAccountResponse> DeleteAccount(DeleteAccountRequest deleteAccountRequest)
        {
            string jsonValue = JsonConvert.SerializeObject(deleteAccountRequest);
            StringContent content = new StringContent(jsonValue, Encoding.UTF8, "application/json");

            try
            {
                Logger.LogDebug("Call " + this.baseCustomApiLink + CustomApiEndpoint.DeleteAccount + " [" + jsonValue + "]");

                HttpResponseMessage responseMessage = await this.client.PostAsync(CustomApiEndpoint.DeleteAccount, content);

                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseJson = await responseMessage.Content.ReadAsStringAsync();

                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.DeleteAccount + " -> " + responseJson);

                    return JsonConvert.DeserializeObject<DeleteAccountResponse>(responseJson);
                }
                else
                {
                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.DeleteAccount + " -> " + false);

                    throw new Exception(responseMessage.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return new()
                {
                    Errors = new()
                    {
                        new()
                        {
                            Code = -1,
                            Message = e.Message,
                        },
                    },
                };
            }
        }

        /// <summary>
        /// Same request and response path as the calls above, apart from the error code built in
        /// the catch.
        /// </summary>
        public async Task<GetProfileResponse> GetProfile(GetProfileRequest getProfileRequest)
        {
            string jsonValue = JsonConvert.SerializeObject(getProfileRequest);
            StringContent content = new StringContent(jsonValue, Encoding.UTF8, "application/json");

            try
            {
                Logger.LogDebug("Call " + this.baseCustomApiLink + CustomApiEndpoint.AccountGetProfile + " [" + jsonValue + "]");

                HttpResponseMessage responseMessage = await this.client.PostAsync(CustomApiEndpoint.AccountGetProfile, content);

                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseJson = await responseMessage.Content.ReadAsStringAsync();

                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountGetProfile + " -> " + responseJson);

                    return JsonConvert.DeserializeObject<GetProfileResponse>(responseJson);
                }
                else
                {
                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountGetProfile + " -> " + false);

                    throw new Exception(responseMessage.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return new()
                {
                    Errors = new()
                    {
                        new()
                        {
                            // Only GetProfile reports its caught failures with code -2; every
                            // other call in this class uses -1, so a caller can tell a failed
                            // profile fetch apart by its code.
                            Code = -2,
                            Message = e.Message,
                        },
                    },
                };
            }
        }

        /// <summary>
        /// The request is posted to the social-network login endpoint and handled like Login; only
        /// the response type differs.
        /// </summary>
        public async Task<SocialNetworkLoginResponse> SocialNetworkLogin(SocialNetworkLoginRequest socialNetworkLoginRequest)
        {
            string jsonValue = JsonConvert.SerializeObject(socialNetworkLoginRequest);
            StringContent content = new StringContent(jsonValue, Encoding.UTF8, "application/json");

            try
            {
                Logger.LogDebug("Call " + this.baseCustomApiLink + CustomApiEndpoint.AccountSocialNetworkLogin);

                HttpResponseMessage responseMessage = await this.client.PostAsync(CustomApiEndpoint.AccountSocialNetworkLogin, content);

                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseJson = await responseMessage.Content.ReadAsStringAsync();

                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountSocialNetworkLogin + " -> " + responseJson);

                    return JsonConvert.DeserializeObject<SocialNetworkLoginResponse>(responseJson);
                }
                else
                {
                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountSocialNetworkLogin + " -> " + false);

                    throw new Exception(responseMessage.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return new()
                {
                    Errors = new()
                    {
                        new()
                        {
                            Code = -1,
                            Message = e.Message,
                        },
                    },
                };
            }
        }

        /// <summary>
        /// Same path as the other account calls. A failure comes back as one -1 error carrying the
        /// exception message.
        /// </summary>
        public async Task<ForgotPasswordResponse> ForgotPassword(ForgotPasswordRequest forgotPasswordRequest)
        {
            string jsonValue = JsonConvert.SerializeObject(forgotPasswordRequest);
            StringContent content = new StringContent(jsonValue, Encoding.UTF8, "application/json");

            try
            {
                Logger.LogDebug("Call " + this.baseCustomApiLink + CustomApiEndpoint.AccountForgotPassword + " [" + jsonValue + "]");

                HttpResponseMessage responseMessage = await this.client.PostAsync(CustomApiEndpoint.AccountForgotPassword, content);

                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseJson = await responseMessage.Content.ReadAsStringAsync();

                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountForgotPassword + " -> " + responseJson);

                    return JsonConvert.DeserializeObject<ForgotPasswordResponse>(responseJson);
                }
                else
                {
                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountForgotPassword + " -> " + false);

                    throw new Exception(responseMessage.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return new()
                {
                    Errors = new()
                    {
                        new()
                        {
                            Code = -1,
                            Message = e.Message,
                        },
                    },
                };
            }
        }

        /// <summary>
        /// Same path as the other account calls, posting the preferences request to its own
        /// endpoint.
        /// </summary>
        public async Task<SavePreferencesResponse> SavePreferences(SavePreferencesRequest savePreferencesRequest)
        {
            string jsonValue = JsonConvert.SerializeObject(savePreferencesRequest);
            StringContent content = new StringContent(jsonValue, Encoding.UTF8, "application/json");

            try
            {
                Logger.LogDebug("Call " + this.baseCustomApiLink + CustomApiEndpoint.AccountSavePreferences + " [" + jsonValue + "]");

                HttpResponseMessage responseMessage = await this.client.PostAsync(CustomApiEndpoint.AccountSavePreferences, content);

                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseJson = await responseMessage.Content.ReadAsStringAsync();

                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountSavePreferences + " -> " + responseJson);

                    return JsonConvert.DeserializeObject<SavePreferencesResponse>(responseJson);
                }
                else
                {
                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.AccountSavePreferences + " -> " + false);

                    throw new Exception(responseMessage.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return new()
                {
                    Errors = new()
                    {
                        new()
                        {
                            Code = -1,
                            Message = e.Message,
                        },
                    },
                };
            }
        }

        #endregion

        #region Email, SMS

        /// <summary>
        /// Unlike the account calls, this method checks its input inside the try before
        /// serializing. A null request therefore throws NullReferenceException there and comes back
        /// as an error response rather than an exception.
        /// </summary>
        public async Task<CreateMobileAppEmailResponse> CreateMobileAppEmail(CreateMobileAppEmailRequest request)
        {
            try
            {
                // An empty or null Subject or Body sends nothing and returns null, not an error
                // response. A caller must handle null apart from Errors.
                if (string.IsNullOrEmpty(request.Subject) || (string.IsNullOrEmpty(request.Body)))
                {
                    return null;
                }

                // Serialization happens only after the check, so a rejected request is neither
                // logged nor sent.
                string jsonValue = JsonConvert.SerializeObject(request);
                StringContent content = new StringContent(jsonValue, Encoding.UTF8, "application/json");

                Logger.LogDebug("Call " + this.baseCustomApiLink + CustomApiEndpoint.CreateMobileAppEmail + " [" + jsonValue + "]");

                HttpResponseMessage responseMessage = await this.client.PostAsync(CustomApiEndpoint.CreateMobileAppEmail, content);

                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseJson = await responseMessage.Content.ReadAsStringAsync();

                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.CreateMobileAppEmail + " -> " + responseJson);

                    // A success is deserialized into the email response type; any thrown
                    // exception, including a bad body, is mapped by the catch below.
                    return JsonConvert.DeserializeObject<CreateMobileAppEmailResponse>(responseJson);
                }
                else
                {
                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.CreateMobileAppEmail + " -> " + false);

                    throw new Exception(responseMessage.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return new()
                {
                    Errors = new()
                    {
                        new()
                        {
                            Code = -1,
                            Message = e.Message,
                        },
                    },
                };
            }
        }

        /// <summary>
        /// Mirrors CreateMobileAppEmail for a text message, but only Message is checked; the
        /// request's other fields go to the server as they are.
        /// </summary>
        public async Task<CreateMobileAppSmsResponse> CreateMobileAppSms(CreateMobileAppSmsRequest request)
        {
            try
            {
                // An empty or null Message returns null without a call, so a null result here
                // means nothing was sent rather than that the server failed.
                if (string.IsNullOrEmpty(request.Message))
                {
                    return null;
                }

                string jsonValue = JsonConvert.SerializeObject(request);
                StringContent content = new StringContent(jsonValue, Encoding.UTF8, "application/json");

                Logger.LogDebug("Call " + this.baseCustomApiLink + CustomApiEndpoint.CreateMobileAppSms + " [" + jsonValue + "]");

                HttpResponseMessage responseMessage = await this.client.PostAsync(CustomApiEndpoint.CreateMobileAppSms, content);

                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseJson = await responseMessage.Content.ReadAsStringAsync();

                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.CreateMobileAppSms + " -> " + responseJson);

                    return JsonConvert.DeserializeObject<CreateMobileAppSmsResponse>(responseJson);
                }
                else
                {
                    Logger.LogDebug("Call DONE " + this.baseCustomApiLink + CustomApiEndpoint.CreateMobileAppSms + " -> " + false);

                    throw new Exception(responseMessage.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return new()
                {
                    Errors = new()
                    {
                        new()
                        {
                            Code = -1,
                            Message = e.Message,
                        },
                    },
                };
            }
        }

        #endregion

        /// <summary>
        /// Paths relative to the client's BaseAddress. Each one is also appended by plain
        /// concatenation to baseCustomApiLink in the log lines, so the logged address matches the
        /// request only when the link ends with a slash.
        /// </summary>
        private static class CustomApiEndpoint
        {
            /// <summary>
            /// Account calls sit under "account/", and the email and SMS calls under "mail/"; a
            /// path changed here changes both the request and its log lines.
            /// </summary>
            public static string AccountForgotPassword => "account/forgotpassword";
            public static string AccountGetProfile => "account/getprofile";
            public static string AccountLogin => "account/login";
            public static string AccountRegister => "account/register";
            public static string AccountSavePreferences => "account/savepreferences";
            /// <summary>
            /// Used only by CreateMobileAppEmail, which checks Subject and Body before posting
            /// here.
            /// </summary>
            public static string CreateMobileAppEmail => "mail/createmobileappemail";
            /// <summary>
            /// Used only by CreateMobileAppSms, which checks only Message before posting here.
            /// </summary>
            public static string CreateMobileAppSms => "mail/createmobileappsms";
            public static string AccountSocialNetworkLogin => "account/socialnetworklogin";
            public static string AccountLogout => "account/logout";
            /// <summary>
            /// Reached through LogicHelper.DeleteAccount, which shows the server's error messages
            /// when any come back.
            /// </summary>
            public static string DeleteAccount => "account/deleteaccount";
        }
    }
}
