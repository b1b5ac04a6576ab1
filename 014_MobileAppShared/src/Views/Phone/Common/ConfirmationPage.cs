using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Confirmation;
using DrameLix.Util;

namespace MobileApp.Shared.Views.Phone.Common;

/// <summary>
/// Closes a flow (a signing, mostly): an icon, the message, more info and one button. The button goes
/// to the return path, or back to the start of the tab without one; after a Payconiq enrolment or a
/// PSD2 consent it hands the result back to the app that asked for it.
/// </summary>
[QueryProperty(nameof(Type), "type")]
[QueryProperty(nameof(Message), "message")]
[QueryProperty(nameof(Info), "info")]
[QueryProperty(nameof(IconSource), "iconsource")]
[QueryProperty(nameof(Action), "action")]
[QueryProperty(nameof(ReturnPath), "returnpath")]
public class ConfirmationPage : BaseContentPage
{
    private readonly Image _icon = new() { HeightRequest = 96, WidthRequest = 96 };
    private readonly Label _message = new() { FontSize = 20, HorizontalTextAlignment = TextAlignment.Center };
    private readonly Label _info = new() { HorizontalTextAlignment = TextAlignment.Center };
    private readonly Button _action = new();

    public ConfirmationPage()
    {
        Shell.SetNavBarIsVisible(this, false);
        Shell.SetTabBarIsVisible(this, false);
        _action.Clicked += async (_, _) => await OnAction();

        Content = new VerticalStackLayout
        {
            Padding = new Thickness(16, 48),
            Spacing = 24,
            Children = { _icon, _message, _info, _action }
        };
    }

    public ConfirmationPageType Type { get; set; }

    public string Message { get => _message.Text; set => _message.Text = value; }

    public string Info
    {
        get => _info.Text;
        set
        {
            _info.Text = value;
            _info.IsVisible = !string.IsNullOrEmpty(value);
        }
    }

    public string IconSource { set => _icon.Source = value; }

    public string Action { get => _action.Text; set => _action.Text = value; }

    public string ReturnPath { get; set; }

    protected override bool OnBackButtonPressed()
    {
        // Back does what the button does, so the finished flow cannot be entered again.
        _ = OnAction();
        return true;
    }

    private async Task OnAction()
    {
        switch (Type)
        {
            case ConfirmationPageType.Payconiq:
                await DependencyUtils.GetDependency<IPayconiqEnrollmentManager>().Finish();
                break;
            case ConfirmationPageType.PSD2Account:
            case ConfirmationPageType.PSD2Payment:
                await DependencyUtils.GetDependency<IPSD2Manager>().Finish(true);
                break;
        }

        if (!string.IsNullOrEmpty(ReturnPath))
        {
            await Shell.Current.GoToAsync(ReturnPath);
        }
        else
        {
            await Navigation.PopToRootAsync();
        }
    }
}
