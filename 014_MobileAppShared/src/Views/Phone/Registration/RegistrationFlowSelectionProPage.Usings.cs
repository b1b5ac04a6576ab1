using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Registration;

namespace MobileApp.Shared.Views.Phone.Registration;

public partial class RegistrationFlowSelectionProPage : BaseContentPage
{
}
