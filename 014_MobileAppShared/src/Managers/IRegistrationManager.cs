using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Register;
using MobileApp.Shared.Models.Startup;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;

namespace MobileApp.Shared.Managers
{
    /// <summary>
    /// Defines the contract for the registration manager.
    /// This interface provides a centralized way to manage the state and behavior of a user registration process.
    /// </summary>
    public interface IRegistrationManager : IManager
    {
        #region Common Properties

        /// <summary>
        /// Gets or sets the list of registration types allowed for the current user's subscription.
        /// This is determined by the subscription level (e.g., Basic, Classic) and must never be <c>null</c>.
        /// </summary>
        public List<RegistrationType> AllowedRegistrationTypes { get; set; }

        #endregion

        #region Flow Selection Properties

        /// <summary>
        /// Gets or sets the itsme data that is pre-filled via query attributes during the Online flow.
        /// This is used to keep the data model updated while the user confirms or updates it in the registration form.
        /// </summary>
        public ItsMeIntentDataModel ItsmeIntentData { get; set; }

        /// <summary>
        /// Gets whether the device is currently online by checking the SelvezoStateTracker service.
        /// This is used to determine whether online registration flows (e.g., Itsme, Pro, Online) can be executed.
        /// </summary>
        public bool Online { get; }

        /// <summary>
        /// Gets or sets whether itsme data is currently being fetched and the initial API check is being performed.
        /// This is used to display a loading state in the UI while waiting for the itsme intent data.
        /// </summary>
        public bool IsFetchingItsmeData { get; set; }

        /// <summary>
        /// Gets or sets whether the user is currently accepting a security code during the registration process.
        /// This is used to disable navigation and interaction while a security code finalization API call is in progress.
        /// </summary>
        public bool IsAcceptingSecurityCode { get; set; }

        /// <summary>
        /// Gets or sets whether the user has been onboarded to the active registration flow.
        /// This is used to indicate that the user is engaged in an onboarding process and can navigate between registration pages bypassing the initial sales and warning modals.
        /// </summary>
        public bool HasJustOnboarded { get; set; }

        #endregion

        #region Confirmation Properties

        /// <summary>
        /// Gets or sets whether the confirmation page should be skipped.
        /// This determines if the user is directed to the registration confirmation page or directly to the next step.
        /// </summary>
        public bool ShouldSkipConfirmation { get; set; }

        #endregion

        #region Activation Flow Properties

        /// <summary>
        /// Gets or sets the currently selected flow option (ItsMe, Online, QR, Manual, or Pro).
        /// This value is required and must be set before any flow can proceed.
        /// </summary>
        public FlowSelectionType SelectedFlow { get; set; }

        /// <summary>
        /// Gets or sets the subscription number entered manually or scanned from a QR code.
        /// This must be exactly 11 characters long and may contain letters (uppercase or lowercase) and numbers only.
        /// </summary>
        public string SubscriptionNumber { get; set; }

        /// <summary>
        /// Gets or sets the installation number entered manually or scanned from a QR code.
        /// This must be exactly 9 characters long and may contain letters (uppercase or lowercase) and numbers only.
        /// </summary>
        public string InstallationNumber { get; set; }

        /// <summary>
        /// Gets or sets the security code entered during manual registration flows.
        /// This must be exactly 4 digits long and contain only numeric characters.
        /// </summary>
        public string SecurityCode { get; set; }

        /// <summary>
        /// Gets or sets the confirmation code used for registration confirmation in QR, ItsMe, and Online flows.
        /// This follows the same numeric format as the standard security code.
        /// </summary>
        public string ConfirmationCode { get; set; }

        /// <summary>
        /// Gets or sets whether the user has accepted the accessibility risks during Digipass registration.
        /// This is a mandatory confirmation requirement when using unsupported devices for itsme verification.
        /// </summary>
        public bool HasAcceptedAccessibilityRisks { get; set; }

        #endregion

        #region Final Validation Properties

        /// <summary>
        /// Gets or sets whether the app should attempt to use biometrics for future logins.
        /// This is used to determine if biometric authentication should be offered during the session establishment process.
        /// </summary>
        public bool IsBiometricsEnabled { get; set; }

        /// <summary>
        /// Gets or sets whether the retry button should be shown on the ItsMe confirmation page.
        /// This determines whether users can retry the ItsMe identity verification flow.
        /// </summary>
        public bool CanRetryItsme { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Applies query attributes passed via the Shell URI to pre-fill the registration flow.
        /// Supports both camelCase and snake_case keys for maximum compatibility.
        /// </summary>
        /// <param name="query">The dictionary of query parameters from <see cref="Microsoft.Maui.Controls.IQueryAttributable.ApplyQueryAttributes(System.Collections.Generic.IDictionary{string, object})"/>.</param>
        void ApplyQueryAttributes(IDictionary<string, object> query);

        /// <summary>
        /// Executes the selected flow option.
        /// </summary>
        /// <param name="option">The selected flow option.</param>
        public void OnSelectOption(FlowSelectionType option);

        /// <summary>
        /// Asynchronously continues to the next flow after the user has selected an option.
        /// </summary>
        public Task ContinueFlow();

        /// <summary>
        /// Asynchronously continues the activation process after itsme data collection has been completed.
        /// This method should be called after itsme user data has been collected from the external itsme service.
        /// </summary>
        public void ContinueAfterItsme(ItsMeIntentDataModel itsmeIntentData);

        /// <summary>
        /// Asynchronously continues the activation process with manually entered registration numbers after validation.
        /// </summary>
        public Task ContinueWithRegistrationNumbers();

        /// <summary>
        /// Asynchronously finishes setting the security code for the activation process.
        /// This method validates the security code, navigates to the repeat page, and handles any errors that may occur.
        /// </summary>
        /// <param name="securityCode">The security code to be set.</param>
        /// <returns>True when process is completed, false on failure.</returns>
        public Task<bool> FinishSettingSecurityCode(string securityCode);

        /// <summary>
        /// Asynchronously finishes setting the security code for the activation process by repeating it.
        /// This method validates the repeated security code, processes installation files, and continues the activation.
        /// </summary>
        /// <param name="repetition">The repeated security code.</param>
        /// <returns>True when process is completed, false on failure.</returns>
        public Task<bool> FinishRepeatingSecurityCode(string repetition);
        #endregion
    }
}
