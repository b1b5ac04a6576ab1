/*
 * Declares the page's named elements as plain fields of the partial class, so every other part of
 * ContactUsPage shares them. None has an initializer, so each stays null until InitializeComponent
 * assigns it, and code that runs before that call sees null.
 */
using Xamarin.Forms;

namespace MobileApp
{
    // The named views of ContactUsPage: the fields its code-built InitializeComponent (ContactUsPage.InitializeComponent.cs) fills,
    // as the XAML compiler would declare them for a page written in XAML.
    public partial class ContactUsPage
    {
        Button btnSubmit;
        StackLayout callStack;
        StackLayout contactDetailsStack;
        StackLayout contactFormStack;
        StackLayout contactHeadingStack;
        /// <summary>
        /// Typed as ContactUsPage itself, not as a view.
        /// </summary>
        ContactUsPage contactusPage;
        ExtEditor editorDescription;
        StackLayout emailStack;
        StackLayout formHeadingStack;
        Frame frameCall;
        Frame frameDescription;
        Frame frameEmail;
        Frame frameWebsite;
        StackLayout getInTouchHeadingStack;
        Image imgBackground;
        ActivityIndicatorPage layoutActivityIndicator;
        Label lblCallHeading;
        Label lblCallValue;
        Label lblDescriptionHeading;
        Label lblDescriptionHeadingIcon;
        Label lblDetailsHeading;
        Label lblDetailsHeadingIcon;
        Label lblEmailHeading;
        Label lblEmailValue;
        Label lblEnquiryHeading;
        Label lblEnquiryMsg;
        Label lblFormHeading;
        Label lblFormHeadingIcon;
        Label lblSwitchHeading;
        Label lblWebsiteHeading;
        Label lblWebsiteValue;
        ExtPicker pickerEnquiry;
        /// <summary>
        /// A PickerBehavior rather than a view, held with the named views so the page's code can
        /// reach it.
        /// </summary>
        PickerBehavior requiredEnquiryValidator;
        StackLayout switchStack;
        Switch switchValue;
        StackLayout websiteStack;
    }
}
