/*
 * Code-behind page that loads its XAML layout and answers the base page's confirmation request by
 * opening the BstConfirmDeletion sheet.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Profile.Beneficiaries;

public partial class ProfileBeneficiaryDetailPage : BaseContentPage
{
    public ProfileBeneficiaryDetailPage()
    {
        // Builds the XAML elements, including BstConfirmDeletion, which the override below needs.
        InitializeComponent();
    }

    protected override async Task OpenConfirmationBottomSheet()
    {
        await BstConfirmDeletion.OpenSheet();
    }
}
