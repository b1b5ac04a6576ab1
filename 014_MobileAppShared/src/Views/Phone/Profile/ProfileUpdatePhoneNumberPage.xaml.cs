/*
 * Phone profile page whose layout comes entirely from its XAML.
 */
using MobileApp.Shared.ViewModels.Profile;
namespace MobileApp.Shared.Views.Phone.Profile;

public partial class ProfileUpdatePhoneNumberPage : BaseContentPage
{
   public ProfileUpdatePhoneNumberPage()
   {
      // Builds the controls declared in the XAML; named elements exist only afterwards.
      InitializeComponent();
   }
}
