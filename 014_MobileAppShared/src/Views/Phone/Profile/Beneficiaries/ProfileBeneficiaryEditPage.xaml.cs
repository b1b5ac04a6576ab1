/*
 * Page code-behind that only builds the layout declared in its paired XAML.
 */
namespace MobileApp.Shared.Views.Phone.Profile.Beneficiaries;

public partial class ProfileBeneficiaryEditPage : BaseContentPage
{
    public ProfileBeneficiaryEditPage() => this.InitializeComponent();
}
