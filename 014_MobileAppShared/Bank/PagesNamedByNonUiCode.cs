// The pages the signers and the SCA sign processor navigate to (PageNavigator<T>, NavigationUtils.ClearNavigationStack).
// Their own files (Views/Phone/...) join the build with the UI; these declarations only name the
// classes until then and merge with those files as further parts of the same partial classes.
namespace MobileApp.Shared.Views.Phone.Authentication
{
    public partial class AuthenticationPage : BaseContentPage;
}

namespace MobileApp.Shared.Views.Phone.Payment
{
    public partial class PaymentFilesOverviewPage : BaseContentPage;
}

namespace MobileApp.Shared.Views.Phone.Payconiq
{
    public partial class PayconiqEnrollmentSelectBankAccountPage : BaseContentPage;
}

namespace MobileApp.Shared.Views.Phone.ScaSigning
{
    public partial class SignMethodSelectionPage : BaseContentPage;

    public partial class UcrSelectionPage : BaseContentPage;

    public partial class UcrSignPage : BaseContentPage;

    public partial class ItsmeSignFailedPage : BaseContentPage;
}
