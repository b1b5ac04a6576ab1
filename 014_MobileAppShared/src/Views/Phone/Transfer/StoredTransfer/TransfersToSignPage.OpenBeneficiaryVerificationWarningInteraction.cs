using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using MobileApp.Shared.Models.Transfer.StoredTransfer;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.ViewModels.Transfer.StoredTransfer;

namespace MobileApp.Shared.Views.Phone.Transfer.StoredTransfer;

public partial class TransfersToSignPage : BaseContentPage
{
    /// <summary>
    /// Bindable property <see cref="OpenBeneficiaryVerificationWarningInteraction"/>.
    /// </summary>
    public static readonly BindableProperty OpenBeneficiaryVerificationWarningInteractionProperty = BindableProperty.Create("OpenBeneficiaryVerificationWarningInteraction", typeof(IInteraction), typeof(TransfersToSignPage), null, BindingMode.OneWay, null, OnOpenBeneficiaryVerificationWarningInteractionPropertyChanged, null, null);
}
