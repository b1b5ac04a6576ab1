using System.Collections.Generic;
using System.Linq;
using CYVETO.Api.PublicInterface.Models;

namespace MobileApp.Shared.ViewModels
{
    /// <summary>
    /// State for a staged password reset: enter an email, then a reset code, then a new password.
    /// Each stage is validated only once the previous one has been reached.
    /// </summary>
    public class ForgottenPasswordViewModel: BaseViewModel
    {
        /// <summary>
        /// returned CRN from database lookup using the first part of the
        /// email address entered
        /// </summary>
        /// <value></value>
        public List<CRNLists> _crnList { get; set; }

        /// <summary>
        /// CRN to reset password for
        /// </summary>
        /// <value></value>
        public string CustomerReference { get; set; }

        /// <summary>
        /// email address for CRN to reset password
        /// </summary>
        /// <value></value>
        public string EmailAddress { get; set; }

        /// <summary>
        /// reset code that can be emailed when they click on send link
        /// </summary>
        /// <value></value>
        public string ResetCode { get; set; }

        #region Check Click Status for Send Link, Reset Code & Password

        bool _sendLinkClicked = false;
        /// <summary>
        /// is true if the user has clicked on the Send Link button
        /// so we know we can display the controls for the controls
        /// for rest password and reset code
        /// </summary>
        /// <value><c>true</c> if send link clicked; otherwise, <c>false</c>.</value>
        public bool SendLinkClicked
        {
            get
            {
                return _sendLinkClicked;
            }
            set
            {
                _sendLinkClicked = value;
                OnPropertyChanged("SendLinkClicked");
            }
        }


        bool _validResetCode = false;
        /// <summary>
        /// is true if api indicates the reset code the user entered
        /// works.
        /// </summary>
        /// <value><c>true</c> if valid reset code; otherwise, <c>false</c>.</value>
        public bool ValidResetCode 
        {
            get
            {
                return _validResetCode;
            }
            set
            {
                _validResetCode = value;
                OnPropertyChanged("ValidResetCode");
                // NoValidResetCode is computed from this flag, so it has to be notified here as
                // well.
                OnPropertyChanged("NoValidResetCode");
            }
        }

        bool _passwordReset = false;
        /// <summary>
        /// is true if api indicates that the password has been reset.
        /// </summary>
        /// <value><c>true</c> if password reset; otherwise, <c>false</c>.</value>
        public bool PasswordReset
        {
            get
            {
                return _passwordReset;
            }
            set
            {
                _passwordReset = value;
                OnPropertyChanged("PasswordReset");
                OnPropertyChanged("PasswordReset");
            }
        }

        bool _showResetErrorCode = false;
        /// <summary>
        /// is true when the reset code entered isn't valid so there's error message
        /// displayed on screen & the isvalid method prevents onward submission
        /// </summary>
        /// <value><c>true</c> if show reset error code; otherwise, <c>false</c>.</value>
        public bool ShowResetCodeError
        {
            get
            {
                return _showResetErrorCode;
            }
            set
            {
                _showResetErrorCode = value;
                OnPropertyChanged("ShowResetCodeError");
            }
        }

        bool _showPasswordError = false;
        /// <summary>
        /// This raises change notification, so a binding picks up a new value as soon as it is set.
        /// </summary>
        public bool ShowPasswordError
        {
            get
            {
                return _showPasswordError;
            }
            set
            {
                _showPasswordError = value;
                OnPropertyChanged("ShowPasswordError");
            }
        }

        #endregion


        /// <summary>
        /// computed property used for translating validResetCode into a value
        /// that can be bound to the properities of controls.
        /// </summary>
        /// <value><c>true</c> if no valid reset code; otherwise, <c>false</c>.</value>
        public bool NoValidResetCode { 
            get
            {
                return !_validResetCode;
            } 
        }

        #region Band new password & confirm password

        public string NewPassword { get; set; }

        public string ConfirmPassword { get; set; }

        #endregion

        #region band security questions

        public string Surname { get; set; }

        public string Postcode { get; set; }

        #endregion

        public ForgottenPasswordViewModel()
        {
        }

        /// <summary>
        /// Clears the error flags.
        /// This is needed as we set the error flags in the isValid method
        /// but this can be called multiple times by the Reset Password function
        /// as the form is validated a second time after the reset code is confirmed
        /// to be correct.  When the user continues editing the fields, the error
        /// messages should be turned off again.
        /// </summary>
        private void ClearErrorFlags()
        {
            ShowResetCodeError = false;
            ShowPasswordError = false;
        }

        /// <summary>
        /// This runs the rules to validate the form before it's submitted to the api.
        /// </summary>
        /// <returns><c>true</c>, if valid was some, <c>false</c> otherwise.</returns>
        public bool IsValid()
        {
            // The error flags are reset at the start of each run, so only failures from this run
            // stay visible.
            ClearErrorFlags();

            var isValid = !string.IsNullOrWhiteSpace(EmailAddress);

            if (isValid && SendLinkClicked)
            {
                // The code must be at least 4 characters. Whether it is correct is decided by the
                // API, which sets ValidResetCode.
                isValid = !string.IsNullOrWhiteSpace(ResetCode) &&
                    ResetCode.Length >= 4;

                if (!isValid)
                {
                    ShowResetCodeError = true;
                }

                // The password fields are checked only after the API has accepted the code; until
                // then a valid code alone passes.
                if (isValid && ValidResetCode)
                {
                    // The password must be at least 6 characters and match the confirmation
                    // exactly, case included.
                    isValid = !string.IsNullOrWhiteSpace(NewPassword) &&
                        !string.IsNullOrWhiteSpace(ConfirmPassword) &&
                        NewPassword == ConfirmPassword &&
                        NewPassword.Length > 5
                    ;

                    if (!isValid)
                    {
                        ShowPasswordError = true;
                    }
                }
            }

            return isValid;

        }

    }
}
