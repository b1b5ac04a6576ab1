/*
 * Shows a titled message block whose background follows its type, and hides it whenever it has
 * neither title nor text. The base control takes either a message model or a plain string through
 * Message. One subclass instead binds its labels and visibility to the view model's
 * MessageHandler. Another builds the message from the result of a payee name check and hides it on
 * a match. Both subclasses reuse the protected labels and the three-argument Show, which sets
 * texts, visibility and colour in one step.
 */
using System.Windows.Input;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace MobileApp.Shared.ViewControls.Common;

/// <summary>
/// A message block: title and text, coloured by its type.
/// </summary>
public class BindableMessageControl : Border
{
    /// <summary>
    /// A MessageModel, or a plain text.
    /// </summary>
    public static readonly BindableProperty MessageProperty =
        BindableProperty.Create(nameof(Message), typeof(object), typeof(BindableMessageControl), propertyChanged: (b, _, n) => ((BindableMessageControl)b).Show(n));

    protected readonly Label TitleLabel = new() { FontAttributes = FontAttributes.Bold };
    protected readonly Label TextLabel = new();

    public BindableMessageControl()
    {
        Padding = new Thickness(12);
        // Starts hidden; the first call to Show decides visibility.
        IsVisible = false;
        Content = new VerticalStackLayout { Spacing = 4, Children = { TitleLabel, TextLabel } };
    }

    public object Message { get => GetValue(MessageProperty); set => SetValue(MessageProperty, value); }

    private void Show(object message)
    {
        // A MessageModel supplies all three parts; a string becomes an info message with no title;
        // null or any other type hides the block, because both texts end up empty.
        switch (message)
        {
            case MessageModel model:
                Show(model.Title, model.Text, model.Type);
                break;
            case string text:
                Show(null, text, MessageWidgetType.INFO);
                break;
            default:
                Show(null, null, MessageWidgetType.INFO);
                break;
        }
    }

    protected void Show(string title, string text, MessageWidgetType type)
    {
        TitleLabel.Text = title;
        // The title label collapses when the title is empty, so the text sits at the top with no
        // blank line above it.
        TitleLabel.IsVisible = !string.IsNullOrEmpty(title);
        TextLabel.Text = text;
        IsVisible = !string.IsNullOrEmpty(text) || !string.IsNullOrEmpty(title);
        // The background is a dynamic resource looked up by key, so it follows resource changes;
        // INFO and any other unlisted type share the neutral key.
        SetDynamicResource(BackgroundColorProperty, type switch
        {
            MessageWidgetType.ERROR => "Error-100",
            MessageWidgetType.WARNING => "Secondary-100",
            _ => "Neutral-100"
        });
    }
}

/// <summary>
/// The page's message bar: shows what the view model's MessageHandler holds.
/// </summary>
public class MessageControl : BindableMessageControl
{
    public MessageControl()
    {
        // These paths resolve against the binding context, so the page's view model must expose a
        // MessageHandler with IsVisible, Title and Text.
        SetBinding(IsVisibleProperty, new Binding("MessageHandler.IsVisible"));
        TitleLabel.SetBinding(Label.TextProperty, new Binding("MessageHandler.Title"));
        TextLabel.SetBinding(Label.TextProperty, new Binding("MessageHandler.Text"));
    }
}

/// <summary>
/// The outcome of the check of a beneficiary's name against the account (verification of payee):
/// nothing when it matched, else a message with the name the bank suggests.
/// </summary>
public class BeneficiaryVerificationControl : BindableMessageControl
{
    public static readonly BindableProperty BeneficiaryVerificationProperty =
        BindableProperty.Create(nameof(BeneficiaryVerification), typeof(BeneficiaryVerificationModel), typeof(BeneficiaryVerificationControl), propertyChanged: (b, _, _) => ((BeneficiaryVerificationControl)b).Update());

    public static readonly BindableProperty NameProperty =
        BindableProperty.Create(nameof(Name), typeof(string), typeof(BeneficiaryVerificationControl), propertyChanged: (b, _, _) => ((BeneficiaryVerificationControl)b).Update());

    /// <summary>
    /// Defaults to true, so a message is shown unless a page turns it off.
    /// </summary>
    public static readonly BindableProperty ShowMessageProperty =
        BindableProperty.Create(nameof(ShowMessage), typeof(bool), typeof(BeneficiaryVerificationControl), true, propertyChanged: (b, _, _) => ((BeneficiaryVerificationControl)b).Update());

    public static readonly BindableProperty MoreInfoCommandProperty =
        BindableProperty.Create(nameof(MoreInfoCommand), typeof(ICommand), typeof(BeneficiaryVerificationControl));

    public static readonly BindableProperty UseSuggestionCommandProperty =
        BindableProperty.Create(nameof(UseSuggestionCommand), typeof(ICommand), typeof(BeneficiaryVerificationControl));

    public BeneficiaryVerificationControl()
    {
        // The tap runs MoreInfoCommand with no parameter; binding with this control as source
        // keeps the recognizer in step when the command is replaced.
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(MoreInfoCommand), source: this));
        GestureRecognizers.Add(tap);
    }

    public BeneficiaryVerificationModel BeneficiaryVerification { get => (BeneficiaryVerificationModel)GetValue(BeneficiaryVerificationProperty); set => SetValue(BeneficiaryVerificationProperty, value); }

    public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }

    public bool ShowMessage { get => (bool)GetValue(ShowMessageProperty); set => SetValue(ShowMessageProperty, value); }

    public ICommand MoreInfoCommand { get => (ICommand)GetValue(MoreInfoCommandProperty); set => SetValue(MoreInfoCommandProperty, value); }

    public ICommand UseSuggestionCommand { get => (ICommand)GetValue(UseSuggestionCommandProperty); set => SetValue(UseSuggestionCommandProperty, value); }

    /// <summary>
    /// Idle while a new check is awaited: the last outcome is no longer shown.
    /// </summary>
    public BeneficiaryVerificationState BeneficiaryVerificationState
    {
        get => _state;
        // A plain property, not a bindable one: setting Idle clears the message at once, while
        // Verifying and Verified are only stored and leave the shown message as it is.
        set
        {
            _state = value;
            if (value == BeneficiaryVerificationState.Idle)
            {
                Show(null, null, MessageWidgetType.INFO);
            }
        }
    }

    private BeneficiaryVerificationState _state;

    private void Update()
    {
        // Called whenever any of the three bindable properties changes, so the message is always
        // rebuilt from their current values together.
        var verification = BeneficiaryVerification;
        // Nothing is shown when messages are switched off, when no result is present, or when the
        // name matched.
        if (!ShowMessage || verification == null || verification.Status == BeneficiaryVerificationStatus.VopMatch)
        {
            Show(null, null, MessageWidgetType.INFO);
            return;
        }

        // The suggested name wins, and the entered Name stands in when it is null or empty. For
        // example, a status other than VopMatch with an empty SuggestedName gives a warning titled
        // with the status's enum name and showing Name.
        var text = string.IsNullOrEmpty(verification.SuggestedName) ? Name : verification.SuggestedName;
        Show(verification.Status.ToString(), text, MessageWidgetType.WARNING);
    }
}

/// <summary>
/// Where the check of a payee's name stands.
/// </summary>
public enum BeneficiaryVerificationState
{
    Idle,
    Verifying,
    Verified
}
