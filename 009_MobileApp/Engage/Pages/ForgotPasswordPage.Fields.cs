/*
 * Holds every named view of ForgotPasswordPage as a private field with no initializer: entries,
 * buttons, labels, layouts, the background image, an activity indicator and two validators. Each
 * stays null until InitializeComponent assigns it, so code that reads them must run after that
 * call.
 */
using Xamarin.Forms;

namespace MobileApp
{
    // The named views of ForgotPasswordPage: the fields its code-built InitializeComponent (ForgotPasswordPage.InitializeComponent.cs) fills,
    // as the XAML compiler would declare them for a page written in XAML.
    public partial class ForgotPasswordPage
    {
        ContentView accountNumberIconView;
        Label accountNumberSuccessErrorIcon;
        Button btnSendOtp;
        Button btnSentEmail;
        Button btnSubmit;
        Button btnValidateOtp;
        ExtEntry entryAccountNumber;
        ExtEntry entryOTP;
        StackLayout forgotPassFormStack;
        Grid forgotPassGrid;
        Label hdnEmail;
        Label hdnMobileNo;
        Label hdnOverCompany;
        Label hdnPartyCode;
        Image imgBackground;
        ActivityIndicatorPage layoutActivityIndicator;
        Label lblAccountNumberMsg;
        Label lblHeading;
        Label lblHeadingIcon;
        Label lblOr;
        Label lblOTPNumberMsg;
        StackLayout logoStack;
        ContentView OTPIconView;
        Label OTPSuccessErrorIcon;
        Grid OTPValidateGrid;
        StackLayout OTPValidateStack;
        /// <summary>
        /// Held as fields so the page's code can reach each validator by name.
        /// </summary>
        RequiredValidationBehavior requiredAccountNumberValidator;
        RequiredValidationBehavior requiredOTPValidator;
        Grid sendEmailGrid;
        StackLayout sendEmailStack;
        Grid sendSmsGrid;
        StackLayout sendSmsStack;
    }
}
