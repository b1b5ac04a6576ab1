/*
 * Holds login form state and layout values for the login screen. Each settable property raises a
 * change notification under its own name so bindings update. LogoMargin and LogoHeightRequest
 * scale fixed sizes by HeightScaleFactor, which depends on device idiom and display height.
 * SetOutagesContext decides whether login is offered: an outage description disables it. With no
 * outage, an existing unexpired API token leads to validation through AuthenticationController.
 */
using System;
using System.Threading.Tasks;

using MobileApp.Shared.Controllers;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Forms;

using DeviceInfo = Xamarin.Essentials.DeviceInfo;
using DeviceIdiom = Xamarin.Essentials.DeviceIdiom;

using DeviceDisplay = Xamarin.Essentials.DeviceDisplay;

namespace MobileApp.Shared.ViewModels
{
    public class LoginViewModel : TileViewModel
    {
        string loginErrorMsg;
        bool showLoginError;
        bool showUsernameError;
        string username;
        string password;
        string outagesContext;
        bool outagesBannerVisible;
        string emailId;

        public bool IsValid { get; set; } = false;

        public LoginViewModel() : base()
        {
        }

        public string EmailId
        {
            get { return emailId; }
            set
            {
                emailId = value;
                OnPropertyChanged(nameof(EmailId));
            }
        }

        public string Username
        {
            get
            {
                return username;
            }

            set
            {
                username = value;
                OnPropertyChanged("Username");
            }
        }

        public string Password
        {
            get
            {
                return password;
            }

            set
            {
                password = value;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Requires a username of at least 8 characters and a password of at least 4; for example,
        /// "abcdefgh" with "1234" passes, while a 3-character password fails.
        /// </summary>
        public bool IsValidInput => Username != null && Password != null && Username.Length >= 8 && Password.Length > 3;

        public bool ShowLoginError
        {
            get
            {
                return showLoginError;
            }

            set
            {
                showLoginError = value;
                OnPropertyChanged("ShowLoginError");
            }
        }

        public string LoginErrorMsg
        {
            get
            {
                return loginErrorMsg;
            }

            set
            {
                loginErrorMsg = value;
                OnPropertyChanged("LoginErrorMsg");
            }
        }

        public bool ShowUsernameError
        {
            get
            {
                return showUsernameError;
            }

            set
            {
                showUsernameError = value;
                OnPropertyChanged("ShowUsernameError");
            }
        }

        public string LoginError { get; set; }

        public Thickness LogoMargin
        {
            get
            {
                Thickness logoMargin;

                // When IsLessThan16By9Aspect is false the base vertical margin is 6, otherwise 1;
                // horizontal margins stay 10.
                if (!LayoutHelper.IsLessThan16By9Aspect)
                {
                    logoMargin = new Thickness(10, 6, 10, 6);
                }
                else
                {
                    logoMargin = new Thickness(10, 1, 10, 1);
                }

                // Thickness is a struct, so only this local copy is changed. Example: a base of 6
                // on a phone with display height 1500 gives 6 × 1.3 = 7.8, or 21.06 when IsCAM
                // also applies the 2.7 multiplier.
                if (IsCAM)
                {
                    logoMargin.Top = logoMargin.Top * HeightScaleFactor * 2.7;
                    logoMargin.Bottom = logoMargin.Bottom * HeightScaleFactor * 2.7;
                }
                else
                {
                    logoMargin.Top = logoMargin.Top * HeightScaleFactor;
                    logoMargin.Bottom = logoMargin.Bottom * HeightScaleFactor;
                }

                return logoMargin;
            }
        }

        public string LogoSource => EnvironmentContext.Current.IsCAM ? "logo" : "logo";

        private double HeightScaleFactor
        {
            get
            {
                // Tablets scale by 2. Phones scale by 1 below a display height of 1200 pixels and
                // by 1.3 from 1200 upward.
                if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                    return 2;
                return DeviceDisplay.MainDisplayInfo.Height < 1200 ? 1 : 1.3;
            }
        }

        /// <summary>
        /// Rounded to whole units: with a factor of 1.3 the height is 99 for CAM and 104 otherwise.
        /// </summary>
        public double LogoHeightRequest =>
            EnvironmentContext.Current.IsCAM ? Math.Round(76 * HeightScaleFactor) : Math.Round(80 * HeightScaleFactor);

        bool isLoginAvailble = true;

        public bool IsLoginAvailable
        {
            get => isLoginAvailble;
            set
            {
                isLoginAvailble = value;
                OnPropertyChanged("IsLoginAvailable");
            }
        }

        public async Task SetOutagesContext()
        {
            OutagesContext = _ServiceOutageService.GetAutoManualOutageDescription();
            OutagesBannerVisible = OutagesContext != "";

            // Login is offered only when no outage banner is shown.
            IsLoginAvailable = !OutagesBannerVisible;

            if (OutagesContext == "")
            {
                // A failed token request is swallowed and leaves token null, so validation is
                // skipped rather than failing the outage check.
                TokenResponse token = null;

                try
                {
                    token = await SessionContext.Current.GetApiTokenResponse();
                }
                catch (Exception)
                {
                    //// e.g. could not connect to server
                }

                // Validation runs only for a token whose expiry is set and later than the local
                // current time.
                if (token?.ExpiryDate != null && token.ExpiryDate.Value > DateTime.Now)
                {
                    await AuthenticationController.Validate(true);
                }
            }
        }
    }
}
