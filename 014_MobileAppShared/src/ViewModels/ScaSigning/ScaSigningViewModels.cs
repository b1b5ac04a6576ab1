using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.ScaSigning;
using MobileApp.Shared.Processors;
using CustomKeyboard = MobileApp.Shared.ViewControls.Authentication.CustomKeyboard;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.ViewModels.ScaSigning;

/// <summary>
/// The choice of how to sign when the server allows more than one way: PIN, card reader
/// or itsme; each starts that way of signing.
/// </summary>
public class SignMethodSelectionViewModel : BaseViewModel
{
    private readonly IScaSignProcessor _scaSignProcessor;
    private SignMethodConfiguration _configuration;

    public SignMethodSelectionViewModel(IScaSignProcessor scaSignProcessor)
    {
        _scaSignProcessor = scaSignProcessor;
        SignPkiCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => _scaSignProcessor.StartPkiSigning(Configuration.SignType, Configuration.Pki.AuthenticationModus)), () => CanSignPki);
        SignUcrCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => _scaSignProcessor.StartUcrSigning(Configuration.SignType, Configuration.Ucr.CardList)), () => CanSignUcr);
        SignItsmeCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => _scaSignProcessor.StartItsmeSigning(Configuration.SignType)), () => CanSignItsme);
    }

    /// <summary>
    /// The ways the server allows, as the page was opened with.
    /// </summary>
    public SignMethodConfiguration SignMethodConfiguration
    {
        get => _configuration;
        set
        {
            _configuration = value;
            OnPropertyChanged(string.Empty);
            SignPkiCommand.NotifyCanExecuteChanged();
            SignUcrCommand.NotifyCanExecuteChanged();
            SignItsmeCommand.NotifyCanExecuteChanged();
        }
    }

    private SignMethodConfiguration Configuration => _configuration ?? new SignMethodConfiguration();

    public string Message => Configuration.Message;

    public bool CanSignPki => Configuration.CanSignPki;

    public bool CanSignUcr => Configuration.CanSignUcr;

    public bool CanSignItsme => Configuration.CanSignItsme;

    public IAsyncRelayCommand SignPkiCommand { get; }

    public IAsyncRelayCommand SignUcrCommand { get; }

    public IAsyncRelayCommand SignItsmeCommand { get; }
}

/// <summary>
/// The card to sign with the card reader: choosing one asks the server for its challenge.
/// </summary>
public class UcrSelectionViewModel : BaseViewModel
{
    private readonly IScaSignProcessor _scaSignProcessor;
    private ObservableCollection<CardInfoModel> _cards = [];
    private CardInfoModel _selectedCard;

    public UcrSelectionViewModel(IScaSignProcessor scaSignProcessor)
    {
        _scaSignProcessor = scaSignProcessor;
        SelectCardCommand = new AsyncRelayCommand(OnSelectCard);
    }

    public ScaSignType SignType { get; set; }

    public ObservableCollection<CardInfoModel> Cards
    {
        get => _cards;
        set => SetProperty(ref _cards, value);
    }

    public CardInfoModel SelectedCard
    {
        get => _selectedCard;
        set => SetProperty(ref _selectedCard, value);
    }

    public IAsyncRelayCommand SelectCardCommand { get; }

    private Task OnSelectCard()
    {
        var card = SelectedCard;
        if (card == null)
        {
            return Task.CompletedTask;
        }

        // Cleared so that coming back the same card can be chosen again.
        SelectedCard = null;
        return ExecuteBlockingAsync(() => _scaSignProcessor.ContinueUcrSigning(SignType, card));
    }
}

/// <summary>
/// Signing with the card reader: the steps to take on the reader with the server's challenges, and
/// the response the reader shows, typed on the app's pad. Only a complete response of digits is sent.
/// </summary>
public class UcrSignViewModel : BaseViewModel
{
    /// <summary>
    /// The number of digits of the card reader's response.
    /// </summary>
    public const int ResponseLength = 8;

    private readonly IScaSignProcessor _scaSignProcessor;
    private CardInfoModel _signCard;
    private List<MobileDisplayableChallengeModel> _challenges = [];
    private string _response = string.Empty;
    private bool _isKeyboardVisible;
    private bool _isInvalidResponse;

    public UcrSignViewModel(IScaSignProcessor scaSignProcessor)
    {
        _scaSignProcessor = scaSignProcessor;
        ShowKeyboardCommand = new RelayCommand(() => IsKeyboardVisible = true);
        HitKeyCommand = new RelayCommand<string>(OnHitKey);
        ConfirmResponseCommand = new AsyncRelayCommand(OnConfirm);
    }

    public ScaSignType SignType { get; set; }

    public CardInfoModel SignCard
    {
        get => _signCard;
        set => SetProperty(ref _signCard, value);
    }

    public List<MobileDisplayableChallengeModel> Challenges
    {
        get => _challenges;
        set => SetProperty(ref _challenges, value ?? []);
    }

    public string Response
    {
        get => _response;
        set => SetProperty(ref _response, value ?? string.Empty);
    }

    public bool IsKeyboardVisible
    {
        get => _isKeyboardVisible;
        set => SetProperty(ref _isKeyboardVisible, value);
    }

    public bool IsInvalidResponse
    {
        get => _isInvalidResponse;
        set => SetProperty(ref _isInvalidResponse, value);
    }

    public IRelayCommand ShowKeyboardCommand { get; }

    public IRelayCommand<string> HitKeyCommand { get; }

    public IAsyncRelayCommand ConfirmResponseCommand { get; }

    /// <summary>
    /// A new signing (and the log-out): no card, challenges or response yet.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        SignCard = null;
        Challenges = [];
        Response = string.Empty;
        IsInvalidResponse = false;
        IsKeyboardVisible = false;
    }

    private void OnHitKey(string key)
    {
        IsInvalidResponse = false;
        if (key == CustomKeyboard.Delete)
        {
            Response = Response.Length > 0 ? Response[..^1] : Response;
        }
        else if (key?.Length == 1 && char.IsAsciiDigit(key[0]) && Response.Length < ResponseLength)
        {
            Response += key;
        }
    }

    private Task OnConfirm()
    {
        if (Response.Length != ResponseLength)
        {
            IsInvalidResponse = true;
            return Task.CompletedTask;
        }

        IsKeyboardVisible = false;
        return ExecuteBlockingAsync(() => _scaSignProcessor.FinishUcrSigning(SignType, Response, SignCard));
    }
}

/// <summary>
/// Signing with itsme failed or could not start: why, and trying again.
/// </summary>
public class ItsmeSignFailedViewModel : BaseViewModel
{
    private readonly IScaSignProcessor _scaSignProcessor;
    private MessageModel _errorMessage;

    public ItsmeSignFailedViewModel(IScaSignProcessor scaSignProcessor)
    {
        _scaSignProcessor = scaSignProcessor;
        RetryCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => _scaSignProcessor.StartItsmeSigning(SignType)));
    }

    public ScaSignType SignType { get; set; }

    public MessageModel ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }

    public IAsyncRelayCommand RetryCommand { get; }
}
