/*
 * Declares a bindable property that lets a binding hand this page an IInteraction object, with a
 * static callback that runs whenever the bound value is replaced.
 */
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Resources.Strings;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Web;
using MobileApp.Shared.ViewModels;
using MobileApp.Shared.ViewModels.Transfer;
using Plugin.Maui.Audio;

namespace MobileApp.Shared.Views.Phone.Transfer;

[QueryProperty("Type", "type")]
public partial class TransferToPage : BaseContentPage
{
    #region Bindable Properties

    /// <summary>
    /// No default value is given, so the property holds null until something binds it; the callback
    /// fires only when the stored value actually changes.
    /// </summary>
    public static readonly BindableProperty OpenBeneficiaryVerificationWarningInteractionProperty =
        BindableProperty.Create(
           nameof(OpenBeneficiaryVerificationWarningInteraction),
           typeof(IInteraction),
           typeof(TransferToPage),
           propertyChanged: OnOpenBeneficiaryVerificationWarningInteractionPropertyChanged);

    #endregion
}
