/*
 * Builds the views shown inside a bottom sheet: a confirmation panel whose texts and commands come
 * from bindings to a Confirmation object on the inherited binding context, and a fixed-text
 * permission panel whose only action opens the app's system settings. Each constructor stacks its
 * pieces vertically with spacing 16 and sets them as Content, so nothing has to be called
 * afterwards.
 */
using MobileApp.Shared.ViewControls.BottomSheet;

namespace MobileApp.Shared.ViewControls.Common.BottomSheet;

/// <summary>
/// The confirmation question the view model asked (BaseViewModel.RequestBottomSheetConfirmation):
/// title, info, and the confirm and cancel buttons.
/// </summary>
public class ConfirmationControl : BottomSheetContentControl
{
    public ConfirmationControl()
    {
        var title = new Label { FontAttributes = FontAttributes.Bold, FontSize = 18 };
        // Paths start from the binding context the sheet inherits, so every binding here goes
        // through its Confirmation property.
        title.SetBinding(Label.TextProperty, new Binding("Confirmation.Title"));
        var info = new Label();
        info.SetBinding(Label.TextProperty, new Binding("Confirmation.Info"));
        var confirm = new ExtendedButton();
        // When ConfirmText is null, TargetNullValue supplies the localized confirm text. When the
        // path cannot be resolved, for example because Confirmation is null, FallbackValue gives
        // the same text, so the button never shows blank.
        confirm.SetBinding(Button.TextProperty, new Binding("Confirmation.ConfirmText") { TargetNullValue = Localization.AppResources.general_confirm, FallbackValue = Localization.AppResources.general_confirm });
        confirm.SetBinding(Button.CommandProperty, new Binding("Confirmation.ConfirmCommand"));
        confirm.SetBinding(Button.ImageSourceProperty, new Binding("Confirmation.ConfirmIcon"));
        // The cancel text is fixed; only its command comes from the binding.
        var cancel = new ExtendedButton { Text = Localization.AppResources.general_cancel };
        cancel.SetBinding(Button.CommandProperty, new Binding("Confirmation.CancelCommand"));
        Content = new VerticalStackLayout { Spacing = 16, Children = { title, info, confirm, cancel } };
    }
}

/// <summary>
/// Asks for a device permission (the camera, to scan) and opens the settings when it was refused.
/// </summary>
public class DevicePermissionControl : BottomSheetContentControl
{
    public static readonly BindableProperty PermissionProperty =
        BindableProperty.Create(nameof(Permission), typeof(Type), typeof(DevicePermissionControl));

    public DevicePermissionControl()
    {
        var title = new Label { FontAttributes = FontAttributes.Bold, FontSize = 18, Text = Localization.AppResources.device_permission_camera_title };
        var info = new Label { Text = Localization.AppResources.device_permission_camera_message };
        var settings = new ExtendedButton { Text = Localization.AppResources.device_permission_action_settings };
        // Opens this app's page in the system settings, where a refused permission can be granted;
        // the sheet does not check the permission again itself.
        settings.Clicked += (_, _) => AppInfo.Current.ShowSettingsUI();
        Content = new VerticalStackLayout { Spacing = 16, Children = { title, info, settings } };
    }

    public Type Permission { get => (Type)GetValue(PermissionProperty); set => SetValue(PermissionProperty, value); }
}
