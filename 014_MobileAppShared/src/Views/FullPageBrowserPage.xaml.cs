/*
 * Enumerates the kinds of content a full-page browser view can be opened with.
 */
namespace MobileApp.Shared.Views
{
    public enum FullPageBrowserViewType
    {
        PrivacyPolicy,
        TermsAndConditions,
        ReportALeak,
        MakePayment,
        Facebook,
        Twitter,
        HelpAndAdvice,
        HTMLContent,
        PayNow
    }
}
