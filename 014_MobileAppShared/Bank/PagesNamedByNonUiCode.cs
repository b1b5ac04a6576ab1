// The pages the signers and the SCA sign processor navigate to (PageNavigator<T>, NavigationUtils.ClearNavigationStack).
// Their own files (Views/Phone/...) join the build with the UI; these declarations only name the
// classes until then and merge with those files as further parts of the same partial classes.
namespace MobileApp.Shared.Views.Phone.Payment
{
    public partial class PaymentFilesOverviewPage : BaseContentPage;
}
