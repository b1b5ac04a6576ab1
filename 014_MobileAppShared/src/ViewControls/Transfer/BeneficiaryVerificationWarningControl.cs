using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;
using DrameLix.Util;

namespace MobileApp.Shared.ViewControls.Transfer;

/// <summary>
/// The warning that a payee's name did not (fully) match the account: going on anyway runs the action
/// the beneficiary manager's warning was opened with; cancelling only closes the sheet.
/// </summary>
public class BeneficiaryVerificationWarningControl : BottomSheetContentControl
{
    public BeneficiaryVerificationWarningControl()
    {
        var title = new Label { FontAttributes = FontAttributes.Bold, FontSize = 18, Text = AppResources.beneficiary_verification_title };
        var info = new Label { Text = AppResources.beneficiary_verification_save_warning_mismatch };
        var confirm = new ExtendedButton { Text = AppResources.beneficiary_verification_confirm };
        confirm.Clicked += async (_, _) =>
        {
            await Close();
            var interaction = DependencyUtils.GetDependency<IBeneficiaryManager>()?.OpenBeneficiaryVerificationWarningInteraction as Interaction;
            (interaction?.Parameter as Action)?.Invoke();
        };
        var cancel = new ExtendedButton { Text = AppResources.general_cancel };
        cancel.Clicked += async (_, _) => await Close();
        Content = new VerticalStackLayout { Spacing = 16, Children = { title, info, confirm, cancel } };
    }

    private Task Close() => this.GetParent<BottomSheetControl>()?.CloseSheet() ?? Task.CompletedTask;
}
