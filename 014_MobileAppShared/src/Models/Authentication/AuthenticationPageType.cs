namespace MobileApp.Shared.Models.Authentication
{
    /// <summary>
    /// Defines the different types of pages using the scaffolded authentication pages.
    /// </summary>
    public enum AuthenticationPageType
    {
        /// <summary>
        /// Each value picks which flow the shared authentication pages serve; the same screens are
        /// reused for login, signing and PIN entry.
        /// </summary>
        Login,                          // The user is logging in.
        Transfer,                       // The user is signing a new transfer.
        RecurringTransfer,              // The user is signing a new recurring transfer.
        CancelScheduledTransaction,     // The user is cancelling a previously scheduled transaction / recurring transaction.
        ModifyCardLimit,                // The user is changing the spending limit of a card.
        DirectDebit,                    // The user is refusing or reactivating a direct debit.
        EnableBiometricAuthentication,  // The user has activated biometric authentication, which needs authentication to be enabled.
        /// <summary>
        /// Enabling biometrics or instant payments still goes through authentication first.
        /// </summary>
        EnableInstantPayments,          // The user has activated instant payments, which needs authentication to be enabled.

        // Registration
        RegistrationSetSecurityCode,    // The user is registering and setting their security code.
        /// <summary>
        /// Set and repeat are separate values so the two registration steps can be told apart on
        /// the same page.
        /// </summary>
        RegistrationRepeatSecurityCode, // The user is registering and repeating their security code.

        /// <summary>
        /// Signing cases for documents, accounts, payment files and stored transfers.
        /// </summary>
        Document,                       // The user is signing a document.
        RequestNewAccount,              // The user is requesting a new account.
        PaymentFile,                    // The user is signing a payment file.
        PayconiqEnrollment,             // The user is enrolling for Payconiq.
        StoredTransfers,                // The users is signing stored transfers.
        /// <summary>
        /// The two PSD2 values split account-access consent from payment-initiation consent.
        /// </summary>
        PSD2Account,                    // The user is giving or revoking consent for PSD2 account access.
        PSD2Payment,                    // The user is giving or revoking consent for PSD2 payment initiation.
                                        // Not Pin-code-based, but part of scaffolded authentication.
        SignChangePin,                  // User is signing change pin
        /// <summary>
        /// Setting and repeating a new PIN are likewise split into two steps.
        /// </summary>
        SetNewPin,                      // User is setting a new pin
        RepeatNewPin,                   // User is repeating the new pin

        /// <summary>
        /// Card values are split by debit and credit card.
        /// </summary>
        NewCard,                        // User is creating a new card
        NewCardPin,                     // User is entering the pincode for a new card
        NewCreditCardPin,               // User is entering the pincode or new creditcard

        CardReplacement,                // User is requesting a card replacement

        NewCreditCard,                  // User is creating a new creditcard
        CreditCardReplacement,          // User is requesting a creditcard replacement

        ModifyCreditCardLimit,          // The user is changing the spending limit of a creditcard
        CreditCardInternationalUse,     // The user is changing the international use of a creditcard

        /// <summary>
        /// Last values cover bank switching and raising an investment account's fiscal ceiling.
        /// </summary>
        BankSwitch,                     // The user is creating a new bankswitch
        InvestmentFiscalCeiling         // The user is raising the fiscal ceiling of an investmentaccount
    }
}
