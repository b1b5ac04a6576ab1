/*
 * Partial page class whose constructor only loads its XAML-declared layout.
 */
namespace MobileApp.Shared.Views.Phone.Profile;

public partial class ProfileInstantPaymentPage : BaseContentPage
{
    public ProfileInstantPaymentPage()
    {
		InitializeComponent();
    }
}
