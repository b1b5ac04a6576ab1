/*
 * Base view model for account screens that holds the email, name and password a user enters. Each
 * validator checks the stored value through UserHelpers and, on failure, puts the helper's message
 * in ToastMessage and shows a warning toast before returning false, so callers only need to branch
 * on the result. ClearProperties resets all four fields to empty strings. SetInitialPreferences
 * records a signed-in session by setting the IsLogged preference and copying identity and tokens
 * into UserConfigurations.
 */
using Application.MobileApp.Configurations;
using Application.Platform.Helpers;
using Prism.Navigation;
using Xamarin.Essentials;

namespace MobileApp.ViewModels
{
    public abstract class BaseUserViewModel : BaseViewModel
    {
        #region --- Properties ---

        private string _email;
        private string _firstName;
        private string _password;
        private string _lastName;

        /// <summary>
        /// Email
        /// </summary>
        public string Email
        {
            get => _email;
            set
            {
                if (_email != value)
                {
                    _email = value?.ToLower();
                    RaisePropertyChanged(nameof(Email));
                }
            }
        }

        /// <summary>
        /// First name
        /// </summary>
        public string FirstName
        {
            get => _firstName;
            set
            {
                if (_firstName != value)
                {
                    _firstName = value;
                    RaisePropertyChanged(nameof(FirstName));
                }
            }
        }

        /// <summary>
        /// Password
        /// </summary>
        public string Password
        {
            get => _password;
            set
            {
                if (_password != value)
                {
                    _password = value;
                    RaisePropertyChanged(nameof(Password));
                }
            }
        }

        /// <summary>
        /// Last name
        /// </summary>
        public string LastName
        {
            get => _lastName;
            set
            {
                if (_lastName != value)
                {
                    _lastName = value;
                    RaisePropertyChanged(nameof(LastName));
                }
            }
        }
        #endregion --- Properties ---

        #region --- Constructors ---

        public BaseUserViewModel() : base()
        {
        }

        public BaseUserViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        #endregion --- Constructors ---

        #region --- Public methods ---

        public void ClearProperties()
        {
            string empty;
            // Each assignment expression evaluates to string.Empty, so empty and then all four
            // properties end up empty, each raising a notification if it held text.
            Password = empty = LastName = string.Empty;
            FirstName = empty;
            Email = empty;
        }

        public bool IsValidEmail()
        {
            // Reads the backing field, so the lowercased email as stored is what gets checked.
            var (isValid, message) = UserHelpers.CheckValidEmail(_email);

            if (!isValid)
            {
                ToastMessage = message;
                ShowWarningToast();
                return false;
            }

            return true;
        }

        public bool IsValidFirstName()
        {
            // First and last name share one rule and one warning path through IsValidName.
            return IsValidName(_firstName);
        }

        public bool IsValidLastName()
        {
            return IsValidName(_lastName);

        }

        public bool IsValidPassword()
        {
            var (isValid, message) = UserHelpers.CheckValidPassword(_password);

            if (!isValid)
            {
                ToastMessage = message;
                ShowWarningToast();
                return false;
            }

            return true;
        }

        public void SetInitialPreferences(string email, string firstName, string id, string lastName, string refreshToken, string token)
        {
            // The IsLogged flag goes to the device preference store; the user details and both
            // tokens go to UserConfigurations.
            Preferences.Set("IsLogged", true);
            UserConfigurations.Email = email;
            UserConfigurations.Id = id;
            UserConfigurations.FirstName = firstName;
            UserConfigurations.LastName = lastName;
            UserConfigurations.RefreshToken = refreshToken;
            UserConfigurations.Token = token;
        }

        #endregion --- Public methods ---

        #region --- Pirvate methods ---

        /// <summary>
        /// Returns the helper's verdict, showing its message as a warning toast when the name is
        /// rejected.
        /// </summary>
        private bool IsValidName(string name)
        {
            var (isValid, message) = UserHelpers.CheckValidName(name);

            if (!isValid)
            {
                ToastMessage = message;
                ShowWarningToast();
                return false;
            }

            return true;
        }

        #endregion --- Pirvate methods ---
    }
}
