/*
 * Supplies the content of a bottom sheet that explains an account's third-party clause. It shows a
 * title, an explanation and three buttons for the offices, more information and closing. Each
 * button's Command is bound to one of this control's command properties, so the page only sets
 * CloseCommand, ViewMyOfficesCommand and FaqCommand on the control.
 */
using System.Windows.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;

namespace MobileApp.Shared.ViewControls.BankAccount.BottomSheet;

/// <summary>
/// What a third-party clause on an account means, with the ways to know more (the offices, the FAQ) and to close.
/// </summary>
public class AccountDetailThirdPartyClauseDetailControl : BottomSheetContentControl
{
    public static readonly BindableProperty CloseCommandProperty = BindableProperty.Create(nameof(CloseCommand), typeof(ICommand), typeof(AccountDetailThirdPartyClauseDetailControl));
    public static readonly BindableProperty ViewMyOfficesCommandProperty = BindableProperty.Create(nameof(ViewMyOfficesCommand), typeof(ICommand), typeof(AccountDetailThirdPartyClauseDetailControl));
    public static readonly BindableProperty FaqCommandProperty = BindableProperty.Create(nameof(FaqCommand), typeof(ICommand), typeof(AccountDetailThirdPartyClauseDetailControl));

    public AccountDetailThirdPartyClauseDetailControl()
    {
        var title = new Label { FontAttributes = FontAttributes.Bold, FontSize = 18, Text = AppResources.card_detail_third_party_clause_title };
        var info = new Label { Text = AppResources.third_party_clause_info };
        // The buttons appear in this order: offices, more info, close.
        Content = new VerticalStackLayout { Spacing = 16, Children = { title, info, Button(AppResources.card_detail_action_office, ViewMyOfficesCommandProperty), Button(AppResources.general_more_info, FaqCommandProperty), Button(AppResources.general_close, CloseCommandProperty) } };
    }

    public ICommand CloseCommand { get => (ICommand)GetValue(CloseCommandProperty); set => SetValue(CloseCommandProperty, value); }
    public ICommand ViewMyOfficesCommand { get => (ICommand)GetValue(ViewMyOfficesCommandProperty); set => SetValue(ViewMyOfficesCommandProperty, value); }
    public ICommand FaqCommand { get => (ICommand)GetValue(FaqCommandProperty); set => SetValue(FaqCommandProperty, value); }

    /// <summary>
    /// Takes the command's BindableProperty and uses its PropertyName as the binding path with this
    /// control as source. A command assigned after construction therefore still reaches the button.
    /// </summary>
    private ExtendedButton Button(string text, BindableProperty command)
    {
        var button = new ExtendedButton { Text = text };
        // Button must be fully qualified here, because the method named Button hides the type name
        // inside this class.
        button.SetBinding(Microsoft.Maui.Controls.Button.CommandProperty, new Binding(command.PropertyName, source: this));
        return button;
    }
}
